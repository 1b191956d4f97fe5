// Replacement for the SimpleJSON parser (SimpleJSON.JSONNode): JSON text read through System.Text.Json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON {
	/// <summary>A node of parsed JSON: an object, an array or a value.</summary>
	public class JSONNode {
		readonly JsonNode node;

		JSONNode(JsonNode node) { this.node = node; }

		/// <summary>Parses JSON text; text that is not JSON gives null.</summary>
		public static JSONNode Parse(string text) {
			if (string.IsNullOrEmpty(text)) return null;
			try { return new JSONNode(JsonNode.Parse(text)); }
			catch (JsonException) { return null; }
		}

		/// <summary>The node as JSON text.</summary>
		public override string ToString() { return node == null ? "null" : node.ToJsonString(); }
	}
}
