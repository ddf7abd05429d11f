// Part of the stand-in for the app's web back end (not rebuilt): parses request form fields
// (application/x-www-form-urlencoded and multipart/form-data) so reply files can be picked by field value.
using System.Net;
using System.Text;

namespace StubServer;

static class Forms
{
    public static void ParseUrlEncoded(string text, List<KeyValuePair<string, string>> fields)
    {
        foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = eq < 0 ? pair : pair[..eq];
            string value = eq < 0 ? "" : pair[(eq + 1)..];
            fields.Add(new(WebUtility.UrlDecode(key), WebUtility.UrlDecode(value)));
        }
    }

    public static void ParseBody(string contentType, byte[] body, List<KeyValuePair<string, string>> fields)
    {
        if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            ParseMultipart(contentType, body, fields);
        else
            ParseUrlEncoded(Encoding.UTF8.GetString(body), fields);
    }

    static void ParseMultipart(string contentType, byte[] body, List<KeyValuePair<string, string>> fields)
    {
        string? boundary = Param(contentType, "boundary");
        if (string.IsNullOrEmpty(boundary)) return;
        // Latin1 maps bytes 1:1 to chars, so byte counts and binary parts survive the split.
        string text = Encoding.Latin1.GetString(body);
        foreach (var rawPart in text.Split("--" + boundary))
        {
            string part = rawPart.StartsWith("\r\n") ? rawPart[2..] : rawPart;
            int headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (headerEnd < 0) continue;
            string headers = part[..headerEnd];
            string content = part[(headerEnd + 4)..];
            if (content.EndsWith("\r\n")) content = content[..^2];

            string? disposition = headers.Split("\r\n")
                .FirstOrDefault(h => h.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase));
            string? name = disposition == null ? null : Param(disposition, "name");
            if (name == null) continue;
            bool isFile = disposition!.Contains("filename=", StringComparison.OrdinalIgnoreCase);
            string value = isFile ? $"<file {content.Length} bytes>" : Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(content));
            fields.Add(new(name, value));
        }
    }

    // Reads `key=value` or `key="value"` from a header such as `form-data; name="x"`.
    static string? Param(string header, string key)
    {
        foreach (var piece in header.Split(';'))
        {
            string p = piece.Trim();
            if (p.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
                return p[(key.Length + 1)..].Trim('"');
        }
        return null;
    }
}
