// Test helper: the server stand-in on a free loopback port with a temporary reply folder, and a
// fresh host (data folder, scene table, log) for each test.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Assets.Script;
using StubServer;
using UnityStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Harness : IDisposable
{
    protected readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly ReplyServer Server;
    protected readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

    protected Harness()
    {
        Directory.CreateDirectory(Path.Combine(Root, "www"));
        Server = new ReplyServer(Path.Combine(Root, "www")) { Log = TextWriter.Null };
        Server.Logged += line => Requests.Enqueue(line);
        Server.Start();
        Host.Reset();
        Host.Output = null;
        Host.DataPath = Path.Combine(Root, "data");
        Host.Platform = UnityEngine.RuntimePlatform.Android;
        GlobalData.SeverAddress = Server.Url;
        GlobalData.StorageAddress = Server.Url;
        // The static data as a new process has it.
        GlobalData.UserName = "";
        GlobalData.CurrentState = "None";
        GlobalData.Message = "";
        Assets.Script.NetWorkManagerModule.NetWorkManagerModuleController.formQueue.Clear();
    }

    // A reply file of the server stand-in; "path@field=value" answers only that form value.
    protected void Reply(string path, string body)
    {
        string file = Path.Combine(Root, "www", path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, body);
    }

    protected void Scene(string name, params string[] lines) { Host.DefineScene(name, lines); }

    protected bool Logged(string text) { lock (Host.Log) return Host.Log.Any(l => l.Contains(text)); }

    protected bool WaitFor(Func<bool> condition, double seconds = 10) { return Host.WaitUntil(condition, seconds); }

    public void Dispose()
    {
        Host.Reset();
        Server.Dispose();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}

static class TestPaths
{
    public static string Repo
    {
        get
        {
            string d = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(d, "Game.csproj"))) d = Path.GetDirectoryName(d);
            return d;
        }
    }
}

// The example's scene table, its server address pointed at the test's server stand-in.
static class SceneTable
{
    public static void Load(string folder, string serverUrl)
    {
        foreach (string f in Directory.GetFiles(Path.Combine(TestPaths.Repo, "player", folder), "*.scene").OrderBy(f => f, StringComparer.Ordinal))
            Host.DefineScene(Path.GetFileNameWithoutExtension(f), File.ReadAllLines(f).Select(l => l.Replace("http://127.0.0.1:8080/", serverUrl)));
    }
}
