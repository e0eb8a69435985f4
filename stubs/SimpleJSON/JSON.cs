// A stand-in for the SimpleJSON parser: JSON.Parse and the node members the game reads, handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		// Text that is not JSON gives an empty node (no children, no value).
		public static JSONNode Parse(string aJSON)
		{
			try
			{
				using (JsonDocument document = JsonDocument.Parse(aJSON))
					return new JSONNode(document.RootElement.Clone());
			}
			catch (JsonException)
			{
				return new JSONNode(default(JsonElement));
			}
		}
	}

	public class JSONNode
	{
		private JsonElement element;

		internal JSONNode(JsonElement element)
		{
			this.element = element;
		}

		public IEnumerable<JSONNode> Childs
		{
			get
			{
				if (element.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement child in element.EnumerateArray())
						yield return new JSONNode(child);
				}
				else if (element.ValueKind == JsonValueKind.Object)
				{
					foreach (JsonProperty property in element.EnumerateObject())
						yield return new JSONNode(property.Value);
				}
			}
		}

		// A missing key (or a node that is no object) gives null.
		public JSONNode this[string aKey]
		{
			get
			{
				JsonElement value;
				if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out value))
					return new JSONNode(value);
				return null;
			}
		}

		public static explicit operator string(JSONNode d)
		{
			if (d == null)
				return null;
			switch (d.element.ValueKind)
			{
				case JsonValueKind.String:
					return d.element.GetString();
				case JsonValueKind.Undefined:
				case JsonValueKind.Null:
					return null;
				default:
					return d.element.GetRawText();
			}
		}
	}
}
