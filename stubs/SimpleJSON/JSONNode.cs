// Stand-in for SimpleJSON's JSONNode: one value of a parsed JSON text. A key or index that is not
// there gives a node that compares equal to null, reads as a null string, 0 and false, and as an
// empty array.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		protected readonly JsonElement element;

		protected JSONNode (JsonElement element)
		{
			this.element = element;
		}

		/// <summary>
		/// Only an array gets a subclass here; an object stays a plain JSONNode, where SimpleJSON
		/// gives it its own object node type.
		/// </summary>
		internal static JSONNode Wrap (JsonElement element)
		{
			return element.ValueKind == JsonValueKind.Array ? new JSONArray (element) : new JSONNode (element);
		}

		bool IsNull {
			get { return element.ValueKind == JsonValueKind.Undefined || element.ValueKind == JsonValueKind.Null; }
		}

		/// <summary>
		/// Read-only in this stub: SimpleJSON's string and int indexers can also set a child, but
		/// these have no setter.
		/// </summary>
		public JSONNode this [string aKey] {
			get {
				JsonElement child;
				if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty (aKey, out child))
					return Wrap (child);
				return new JSONNode (default (JsonElement));
			}
		}

		public JSONNode this [int aIndex] {
			get {
				if (element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < element.GetArrayLength ())
					return Wrap (element [aIndex]);
				return new JSONNode (default (JsonElement));
			}
		}

		public string Value {
			get {
				switch (element.ValueKind) {
				case JsonValueKind.String: return element.GetString ();
				case JsonValueKind.Number: return element.GetRawText ();
				case JsonValueKind.True: return "true";
				case JsonValueKind.False: return "false";
				default: return "";
				}
			}
		}

		public double AsDouble {
			get {
				double result;
				return double.TryParse (Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0;
			}
		}

		public int AsInt {
			get { return (int)AsDouble; }
		}

		public float AsFloat {
			get { return (float)AsDouble; }
		}

		public bool AsBool {
			get {
				switch (element.ValueKind) {
				case JsonValueKind.True: return true;
				case JsonValueKind.Number: return AsDouble != 0.0;
				case JsonValueKind.String:
					bool result;
					return bool.TryParse (Value, out result) ? result : Value.Length > 0;
				default: return false;
				}
			}
		}

		public JSONArray AsArray {
			get {
				if (element.ValueKind == JsonValueKind.Undefined)
					return new JSONArray (JsonDocument.Parse ("[]").RootElement.Clone ());
				return this as JSONArray;
			}
		}

		public override string ToString ()
		{
			return element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText ();
		}

		public static implicit operator string (JSONNode node)
		{
			return node == null ? null : node.Value;
		}

		public static bool operator == (JSONNode a, object b)
		{
			if (b == null)
				return a is null || a.IsNull;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals (object obj)
		{
			return this == obj;
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}
	}
}
