// Stands in for the JSONObject library: parses text, looks up keys (null when missing) and prints values compactly, over System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    static readonly JsonWriterOptions compact = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    readonly JsonElement e;

    JSONObject(JsonElement e) { this.e = e; }

    /// <summary>
    /// storeExcessLevels and strict are ignored here, whereas in the library storeExcessLevels
    /// keeps levels beyond maxDepth as unparsed text.
    /// </summary>
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        var options = new JsonDocumentOptions { MaxDepth = maxDepth > 0 ? maxDepth : 0 };
        using (JsonDocument doc = JsonDocument.Parse(str, options)) e = doc.RootElement.Clone();
    }

    public JSONObject this[string key]
    {
        get
        {
            JsonElement v;
            return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out v) ? new JSONObject(v) : null;
        }
    }

    public override string ToString()
    {
        if (e.ValueKind != JsonValueKind.Object && e.ValueKind != JsonValueKind.Array) return e.GetRawText();
        using (var stream = new System.IO.MemoryStream())
        {
            using (var writer = new Utf8JsonWriter(stream, compact)) e.WriteTo(writer);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }
    }
}
