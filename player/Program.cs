// The host example: builds the first scene, runs frames and passes input in, as the Unity
// player would. Usage: see README. Commands come one a line on standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStub;

static class Program
{
    static int Main(string[] args)
    {
        AppDomain.CurrentDomain.Load("Game");
        string first = null;
        for (int i = 0; i < args.Length; i++)
        {
            string a = args[i];
            if (a == "--data") Host.DataPath = Path.GetFullPath(args[++i]);
            else if (a == "--platform") Host.Platform = ParsePlatform(args[++i]);
            else if (a == "--scenes")
                foreach (string f in Directory.GetFiles(args[++i], "*.scene").OrderBy(f => f, StringComparer.Ordinal)) Host.DefineSceneFile(f);
            else if (a == "--scene")
            {
                // --scene NAME=TypeA,TypeB: a scene of new root objects, one per MonoBehaviour
                string[] p = args[++i].Split(new[] { '=' }, 2);
                Host.DefineScene(p[0], new[] { p.Length > 1 ? p[1] : "" });
            }
            else if (a.EndsWith(".scene")) Host.DefineSceneFile(a);
            else first = a;
        }
        if (first == null) first = Host.SceneNames.FirstOrDefault();
        if (first == null) { Console.Error.WriteLine("usage: player [--data DIR] [--platform NAME] [--scenes DIR] [FILE.scene ...] [--scene NAME=Types] [FIRST_SCENE]"); return 2; }
        Host.Start(first);
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Host.Execute(line)) break;
        if (!Host.QuitRequested) Host.Quit();
        return 0;
    }

    static RuntimePlatform ParsePlatform(string name)
    {
        switch (name.ToLowerInvariant())
        {
            case "ios": case "iphone": return RuntimePlatform.IPhonePlayer;
            case "android": return RuntimePlatform.Android;
            case "pc": case "windows": return RuntimePlatform.WindowsPlayer;
            default: return (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), name, true);
        }
    }
}
