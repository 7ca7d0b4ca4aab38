// Stands in for the MiniJSON serializer: dictionaries, lists, strings, numbers and bools to JSON text; other objects as their ToString().
using System.Collections;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class MiniJSON
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static string Serialize(object obj)
    {
        JsonNode node = ToNode(obj);
        return node == null ? "null" : node.ToJsonString(options);
    }

    static JsonNode ToNode(object o)
    {
        if (o == null) return null;
        if (o is string || o is char) return JsonValue.Create(o.ToString());
        if (o is bool) return JsonValue.Create((bool)o);
        if (o is float) return JsonValue.Create((float)o);
        if (o is double || o is decimal) return JsonValue.Create(System.Convert.ToDouble(o));
        if (o is ulong) return JsonValue.Create((ulong)o);
        if (o is int || o is uint || o is long || o is sbyte || o is byte || o is short || o is ushort) return JsonValue.Create(System.Convert.ToInt64(o));
        IDictionary d = o as IDictionary;
        if (d != null)
        {
            JsonObject obj = new JsonObject();
            foreach (DictionaryEntry entry in d) obj[entry.Key.ToString()] = ToNode(entry.Value);
            return obj;
        }
        IEnumerable list = o as IEnumerable;
        if (list != null) return new JsonArray(list.Cast<object>().Select(ToNode).ToArray());
        return JsonValue.Create(o.ToString());
    }
}
