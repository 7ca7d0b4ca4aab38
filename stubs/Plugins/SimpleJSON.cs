// Stands in for the SimpleJSON library: JSON.Parse and the JSONNode reads the callers make, over System.Text.Json.
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public enum JSONBinaryTag { Array = 1, Class = 2, Value = 3, IntValue = 4, DoubleValue = 5, BoolValue = 6 }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            // Malformed text throws System.Text.Json's JsonException here, and unquoted tokens are
            // rejected, whereas SimpleJSON's own lenient parser accepts them as values.
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(aJSON, options)) return new JSONNode(doc.RootElement.Clone());
        }
    }

    // A missing key (or a JSON null) gives a node that equals null and reads as "", 0 and false.
    public class JSONNode
    {
        static readonly JSONNode missing = new JSONNode(default(JsonElement));
        readonly JsonElement e;

        internal JSONNode(JsonElement e) { this.e = e; }

        bool Is(JsonValueKind kind) { return e.ValueKind == kind; }

        bool IsMissing { get { return Is(JsonValueKind.Undefined) || Is(JsonValueKind.Null); } }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement v;
                return Is(JsonValueKind.Object) && e.TryGetProperty(aKey, out v) ? new JSONNode(v) : missing;
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= Count) return missing;
                return new JSONNode(Is(JsonValueKind.Array) ? e[aIndex] : e.EnumerateObject().ElementAt(aIndex).Value);
            }
        }

        public int Count
        {
            get { return Is(JsonValueKind.Array) ? e.GetArrayLength() : Is(JsonValueKind.Object) ? e.EnumerateObject().Count() : 0; }
        }

        public string Value
        {
            get
            {
                if (Is(JsonValueKind.String)) return e.GetString();
                return IsMissing || Is(JsonValueKind.Array) || Is(JsonValueKind.Object) ? "" : e.GetRawText();
            }
        }

        public JSONBinaryTag Tag
        {
            get
            {
                switch (e.ValueKind)
                {
                    case JsonValueKind.Array: return JSONBinaryTag.Array;
                    case JsonValueKind.Object: return JSONBinaryTag.Class;
                    case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? JSONBinaryTag.IntValue : JSONBinaryTag.DoubleValue;
                    case JsonValueKind.True:
                    case JsonValueKind.False: return JSONBinaryTag.BoolValue;
                    default: return JSONBinaryTag.Value;
                }
            }
        }

        public int AsInt { get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; } }

        public float AsFloat { get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; } }

        public bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : Value.Length > 0; } }

        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null) return ReferenceEquals(a, null) || a.IsMissing;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return this == obj; }

        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
