// Stand-in for LitJson (JSON library): a JsonData tree and JsonMapper; parsing and writing by System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonData
    {
        JsonType type;
        object val;
        List<JsonData> list;
        OrderedDictionary<string, JsonData> dict;

        public JsonData() { }
        public JsonData(object v)
        {
            val = v;
            type = v is string ? JsonType.String : v is int ? JsonType.Int : v is long ? JsonType.Long
                : v is double ? JsonType.Double : v is bool ? JsonType.Boolean : JsonType.None;
        }

        public void SetJsonType(JsonType t)
        {
            type = t;
            val = null;
            list = t == JsonType.Array ? new List<JsonData>() : null;
            dict = t == JsonType.Object ? new OrderedDictionary<string, JsonData>() : null;
        }

        List<JsonData> Arr() { if (list == null) SetJsonType(JsonType.Array); return list; }
        OrderedDictionary<string, JsonData> Obj() { if (dict == null) SetJsonType(JsonType.Object); return dict; }

        /// <summary>
        /// Count, Keys and the string indexer turn a string, number or bool value into an empty
        /// object here, while LitJson throws InvalidOperationException when the data is not an
        /// object or array.
        /// </summary>
        public int Count => type == JsonType.Array ? list.Count : Obj().Count;
        public ICollection<string> Keys => Obj().Keys;
        public JsonData this[string key] { get => Obj()[key]; set => Obj()[key] = value; }
        /// <summary>
        /// On an object this throws here, while LitJson returns the value of its i-th property.
        /// </summary>
        public JsonData this[int i] => list[i];

        public int Add(object v)
        {
            Arr().Add(v as JsonData ?? new JsonData(v));
            return list.Count - 1;
        }

        public static implicit operator JsonData(string v) => new JsonData(v);
        public static implicit operator JsonData(int v) => new JsonData(v);
        public static implicit operator JsonData(double v) => new JsonData(v);
        public static implicit operator JsonData(bool v) => new JsonData(v);
        public static explicit operator string(JsonData d) => (string)d.val;
        public static explicit operator int(JsonData d) => (int)d.val;
        public static explicit operator bool(JsonData d) => (bool)d.val;

        public override string ToString() => type switch
        {
            JsonType.Object => "JsonData object",
            JsonType.Array => "JsonData array",
            JsonType.Boolean => (bool)val ? "True" : "False",
            JsonType.None => "Uninitialized JsonData",
            _ => System.Convert.ToString(val, System.Globalization.CultureInfo.InvariantCulture),
        };

        public string ToJson()
        {
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        void Write(Utf8JsonWriter w)
        {
            switch (type)
            {
                case JsonType.Object:
                    w.WriteStartObject();
                    foreach (var kv in dict) { w.WritePropertyName(kv.Key); kv.Value.Write(w); }
                    w.WriteEndObject();
                    break;
                case JsonType.Array:
                    w.WriteStartArray();
                    foreach (var d in list) d.Write(w);
                    w.WriteEndArray();
                    break;
                case JsonType.String: w.WriteStringValue((string)val); break;
                case JsonType.Int: w.WriteNumberValue((int)val); break;
                case JsonType.Long: w.WriteNumberValue((long)val); break;
                case JsonType.Double: w.WriteNumberValue((double)val); break;
                case JsonType.Boolean: w.WriteBooleanValue((bool)val); break;
                default: w.WriteNullValue(); break;
            }
        }

        internal static JsonData From(JsonElement e)
        {
            var d = new JsonData();
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    d.SetJsonType(JsonType.Object);
                    foreach (var p in e.EnumerateObject()) d.dict[p.Name] = From(p.Value);
                    break;
                case JsonValueKind.Array:
                    d.SetJsonType(JsonType.Array);
                    foreach (var x in e.EnumerateArray()) d.list.Add(From(x));
                    break;
                case JsonValueKind.String: return new JsonData(e.GetString());
                case JsonValueKind.Number:
                    return e.TryGetInt32(out int i) ? new JsonData(i) : e.TryGetInt64(out long l) ? new JsonData(l) : new JsonData(e.GetDouble());
                case JsonValueKind.True: return new JsonData(true);
                case JsonValueKind.False: return new JsonData(false);
                default: return null;
            }
            return d;
        }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            using var doc = JsonDocument.Parse(json);
            return JsonData.From(doc.RootElement);
        }

        /// <summary>
        /// System.Text.Json writes only public properties by default, so a type with public fields
        /// alone, such as paystrInfo, gives {} here, while LitJson also writes public fields.
        /// </summary>
        public static string ToJson(object obj) => obj is JsonData d ? d.ToJson()
            : JsonSerializer.Serialize(obj, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
    }
}
