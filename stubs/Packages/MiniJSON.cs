// Stand-in for MiniJSON (the public-domain Json class): parses to Dictionary<string,object>/List<object>/long/double/string/bool/null and writes the same, through System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        // Null for null or malformed input.
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try { using (JsonDocument doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement); }
            catch (JsonException) { return null; }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = ToObject(p.Value);
                    return d;
                case JsonValueKind.Array: return e.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream)) Write(w, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static void Write(Utf8JsonWriter w, object o)
        {
            switch (o)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case char c: w.WriteStringValue(c.ToString()); break;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry en in dict) { w.WritePropertyName(en.Key.ToString()); Write(w, en.Value); }
                    w.WriteEndObject();
                    break;
                case IList list:
                    w.WriteStartArray();
                    foreach (object x in list) Write(w, x);
                    w.WriteEndArray();
                    break;
                // NaN and infinities make Utf8JsonWriter throw here, while MiniJSON writes their
                // text with no check.
                case float f: w.WriteNumberValue(f); break;
                case double db: w.WriteNumberValue(db); break;
                case decimal m: w.WriteNumberValue(m); break;
                case ulong u: w.WriteNumberValue(u); break;
                default:
                    if (o.GetType().IsPrimitive) w.WriteNumberValue(Convert.ToInt64(o));
                    else w.WriteStringValue(o.ToString());
                    break;
            }
        }
    }
}
