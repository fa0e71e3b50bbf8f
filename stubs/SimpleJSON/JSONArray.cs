// Stand-in for SimpleJSON's JSONArray: a JSON array node, counted and enumerated in order.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONArray : JSONNode
	{
		internal JSONArray (JsonElement element) : base (element)
		{
		}

		public int Count {
			get { return element.GetArrayLength (); }
		}

		public IEnumerator<JSONNode> GetEnumerator ()
		{
			foreach (JsonElement child in element.EnumerateArray ())
				yield return Wrap (child);
		}
	}
}
