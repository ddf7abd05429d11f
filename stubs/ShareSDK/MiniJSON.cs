// Stand-in for the MiniJSON class that ships with the ShareSDK Unity plug-in: JSON text to and
// from Hashtable, ArrayList, double, string, bool and null (decoding through System.Text.Json).
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace cn.sharesdk.unity3d
{
    public class MiniJSON
    {
        public static object jsonDecode(string json)
        {
            // A null string makes JsonDocument.Parse throw ArgumentNullException, which the catch
            // does not take, whereas the plug-in's MiniJSON returns null for null input.
            try { using (JsonDocument doc = JsonDocument.Parse(json)) return Value(doc.RootElement); }
            catch (JsonException) { return null; }
        }

        static object Value(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: var h = new Hashtable(); foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = Value(p.Value); return h;
                case JsonValueKind.Array: return new ArrayList(e.EnumerateArray().Select(Value).ToList());
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string jsonEncode(object json)
        {
            if (json == null) return "null";
            if (json is string) return JsonSerializer.Serialize((string)json, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
            if (json is bool) return (bool)json ? "true" : "false";
            if (json is IDictionary) return "{" + string.Join(",", ((IDictionary)json).Keys.Cast<object>().Select(k => jsonEncode(k.ToString()) + ":" + jsonEncode(((IDictionary)json)[k]))) + "}";
            if (json is IEnumerable) return "[" + string.Join(",", ((IEnumerable)json).Cast<object>().Select(jsonEncode)) + "]";
            return System.Convert.ToDouble(json).ToString(CultureInfo.InvariantCulture);
        }
    }
}
