using SimpleJSON;

namespace DLC
{
	/// <summary>
	/// A set of strings that the catalogue ships, known by SetId.
	/// </summary>
	public class StringSets
	{
		public int Version;
		public string SetId = string.Empty;

		public StringSets (JSONNode node)
		{
			this.Version = node ["version"].AsInt;
			this.SetId = node ["set_id"];
		}

		public StringSets ()
		{

		}

		public void Update (StringSets stringSets)
		{
			if (Version < stringSets.Version) {
				Version = stringSets.Version;
			}
		}
	}
}
