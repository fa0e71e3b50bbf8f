// Stand-in for the SimpleJSON library: JSON.Parse reads a JSON text into a tree of JSONNode,
// over System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		static readonly JsonDocumentOptions options = new JsonDocumentOptions {
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip
		};

		public static JSONNode Parse (string aJSON)
		{
			using (JsonDocument document = JsonDocument.Parse (aJSON, options)) {
				return JSONNode.Wrap (document.RootElement.Clone ());
			}
		}
	}
}
