using SimpleJSON;

namespace DLC
{
	/// <summary>
	/// A ribbon drawn across a picture set's cover in the store; a set names it by RibbonID.
	/// </summary>
	public class StoreCoverRibbon
	{
		public int Version;
		public string RibbonID = string.Empty;

		public StoreCoverRibbon (JSONNode node)
		{
			this.Version = node ["version"].AsInt;
			this.RibbonID = node ["ribbon_id"];
		}

		public StoreCoverRibbon ()
		{

		}

		public void Update (StoreCoverRibbon ribbon)
		{
			if (Version < ribbon.Version) {
				Version = ribbon.Version;
			}
		}
	}
}
