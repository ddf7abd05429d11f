// Stand-in for the app's web back end, which is not rebuilt.
// Serves a folder of reply files: GET/POST /a/b.php -> ROOT/a/b.php (query ignored for the path),
// or ROOT/a/b.php@FIELD=VALUE[&FIELD2=VALUE2...] when the request's fields match. 404 otherwise.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace StubServer;

public class ReplyServer : IDisposable
{
    readonly string root;
    readonly object logLock = new();
    HttpListener? listener;

    public ReplyServer(string root, int port = 0)
    {
        this.root = Path.GetFullPath(root);
        Port = port;
    }

    public int Port { get; private set; }
    public string Url => $"http://127.0.0.1:{Port}/";
    public TextWriter Log { get; set; } = Console.Out;
    public event Action<string>? Logged;

    public void Start()
    {
        for (int attempt = 0; ; attempt++)
        {
            int port = Port != 0 ? Port : FreePort();
            var l = new HttpListener();
            l.Prefixes.Add($"http://127.0.0.1:{port}/");
            try { l.Start(); }
            catch (HttpListenerException) when (Port == 0 && attempt < 5) { l.Close(); continue; }
            Port = port;
            listener = l;
            break;
        }
        _ = Task.Run(AcceptLoop);
    }

    public void Stop()
    {
        var l = listener;
        listener = null;
        try { l?.Close(); } catch (ObjectDisposedException) { }
    }

    public void Dispose() => Stop();

    static int FreePort()
    {
        var t = new TcpListener(IPAddress.Loopback, 0);
        t.Start();
        int port = ((IPEndPoint)t.LocalEndpoint).Port;
        t.Stop();
        return port;
    }

    async Task AcceptLoop()
    {
        while (listener is { } l && l.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await l.GetContextAsync(); }
            catch (Exception) { break; }
            _ = Task.Run(() => Handle(ctx));
        }
    }

    void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        var res = ctx.Response;
        string path = Uri.UnescapeDataString(req.Url!.AbsolutePath);
        string result;
        try
        {
            var fields = new List<KeyValuePair<string, string>>();
            Forms.ParseUrlEncoded(req.Url.Query.TrimStart('?'), fields);
            if (req.HasEntityBody)
            {
                using var ms = new MemoryStream();
                req.InputStream.CopyTo(ms);
                Forms.ParseBody(req.ContentType ?? "", ms.ToArray(), fields);
            }
            string fieldText = string.Concat(fields.Select(f => " " + f.Key + "=" + f.Value));
            result = $"{req.HttpMethod} {path}{fieldText}";

            string? file = req.HttpMethod is "GET" or "POST" ? FindFile(path, fields) : null;
            byte[] body;
            if (file == null)
            {
                res.StatusCode = 404;
                res.ContentType = "text/plain; charset=utf-8";
                body = Encoding.UTF8.GetBytes("not found");
                result += " -> 404";
            }
            else
            {
                res.StatusCode = 200;
                res.ContentType = ContentType(file);
                body = File.ReadAllBytes(file);
                result += $" -> 200 ({Path.GetRelativePath(root, file).Replace('\\', '/')})";
            }
            // logged before the reply goes out: whoever has the answer can find its request in the log
            WriteLog(result);
            Send(res, body);
        }
        catch (Exception e)
        {
            WriteLog($"{req.HttpMethod} {path} -> error {e.GetType().Name}: {e.Message}");
            try { res.StatusCode = 500; res.Close(); } catch { }
        }
    }

    static void Send(HttpListenerResponse res, byte[] body)
    {
        res.ContentLength64 = body.Length;
        res.OutputStream.Write(body);
        res.Close();
    }

    void WriteLog(string line)
    {
        lock (logLock)
        {
            Log?.WriteLine(line);
            Log?.Flush();
        }
        Logged?.Invoke(line);
    }

    // Maps the URL path to a file under root, preferring the override whose conditions match the most fields.
    string? FindFile(string urlPath, List<KeyValuePair<string, string>> fields)
    {
        string full = Path.GetFullPath(Path.Combine(root, urlPath.TrimStart('/')));
        if (!full.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            return null;
        string? dir = Path.GetDirectoryName(full);
        string name = Path.GetFileName(full);
        if (dir == null || name.Length == 0 || !Directory.Exists(dir)) return null;

        string? best = null;
        int bestCount = 0;
        var candidates = Directory.GetFiles(dir, name + "@*").Select(Path.GetFileName).OfType<string>().ToList();
        candidates.Sort(StringComparer.Ordinal);
        foreach (var candidate in candidates)
        {
            if (!candidate.StartsWith(name + "@", StringComparison.Ordinal)) continue;
            var conditions = candidate.Substring(name.Length + 1).Split('&');
            bool all = conditions.All(c =>
            {
                int eq = c.IndexOf('=');
                if (eq < 0) return false;
                string key = c[..eq], value = c[(eq + 1)..];
                return fields.Any(f => f.Key == key && f.Value == value);
            });
            if (all && conditions.Length > bestCount)
            {
                best = Path.Combine(dir, candidate);
                bestCount = conditions.Length;
            }
        }
        if (best != null) return best;
        return File.Exists(full) ? full : null;
    }

    // Type comes from the reply name without its "@FIELD=VALUE" part: "b.php@user_id=7" -> ".php".
    static string ContentType(string file)
    {
        string name = Path.GetFileName(file);
        int at = name.IndexOf('@');
        if (at > 0) name = name[..at];
        return Path.GetExtension(name).ToLowerInvariant() switch
        {
            ".jpg" or ".jpeg" => "image/jpeg",
            ".png" => "image/png",
            ".json" => "application/json",
            ".txt" or ".php" or ".html" => "text/plain; charset=utf-8",
            _ => "application/octet-stream",
        };
    }
}
