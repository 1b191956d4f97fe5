// Replacement for the SimpleJSON parser (SimpleJSON.JSONNode): JSON text read through System.Text.Json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON {
	/// <summary>A node of parsed JSON: an object, an array or a value. A missing key gives an empty node.</summary>
	public class JSONNode {
		readonly JsonNode node;

		JSONNode(JsonNode node) { this.node = node; }

		/// <summary>Parses JSON text; text that is not JSON gives null.</summary>
		public static JSONNode Parse(string text) {
			if (string.IsNullOrEmpty(text)) return null;
			try { return new JSONNode(JsonNode.Parse(text)); }
			catch (JsonException) { return null; }
		}

		public JSONNode this[string key] {
			get { return new JSONNode(node is JsonObject o && o.TryGetPropertyValue(key, out var v) ? v : null); }
		}

		/// <summary>The value as text ("" for a missing node, JSON text for an object or array).</summary>
		public string Value {
			get {
				if (node == null) return string.Empty;
				if (node is JsonValue v) {
					if (v.TryGetValue(out string s)) return s;
					return v.ToJsonString();
				}
				return node.ToJsonString();
			}
		}

		public override string ToString() { return node == null ? "null" : node.ToJsonString(); }
	}
}
