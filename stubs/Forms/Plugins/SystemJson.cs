// Stands in for System.Json (JsonValue, JsonObject.Load), handing the parsing on to System.Text.Json.
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace System.Json
{
    public class JsonValue
    {
        readonly JsonNode node;
        internal JsonValue(JsonNode node) { this.node = node; }

        /// <summary>
        /// Always a plain JsonValue, unlike System.Json, which gives JsonObject or JsonArray.
        /// </summary>
        public static JsonValue Load(Stream stream) => new JsonValue(JsonNode.Parse(stream));

        public override string ToString() =>
            node?.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }) ?? "null";
    }

    public class JsonObject : JsonValue
    {
        JsonObject() : base(null) { }
    }
}
