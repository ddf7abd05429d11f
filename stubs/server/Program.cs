// Entry point of the stand-in for the app's web back end (not rebuilt).
// Usage: dotnet run --project stubs/server -- --root DIR [--port N]
namespace StubServer;

public static class Program
{
    public static int Main(string[] args)
    {
        string? root = null;
        int port = 0;
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--root") root = args[++i];
            else if (args[i] == "--port") port = int.Parse(args[++i]);
        }
        if (root == null || !Directory.Exists(root))
        {
            Console.Error.WriteLine("usage: Server --root DIR [--port N]");
            return 2;
        }

        using var server = new ReplyServer(root, port);
        server.Start();
        Console.WriteLine($"listening on {server.Url}");

        var done = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => done.Set();
        done.Wait();
        return 0;
    }
}
