using System.Xml.Serialization;
using SimpleJSON;

namespace DLC
{
	/// <summary>
	/// A store offer, known by its alias, for the trading item with ItemID.
	/// </summary>
	public class StoreOffer
	{
		public int Version;
		public string Alias = string.Empty;
		public string ItemID = string.Empty;

		public StoreOffer (JSONNode node)
		{
			this.Version = node ["version"].AsInt;
			this.Alias = node ["alias"];
			this.ItemID = node ["item_id"];
		}

		public StoreOffer ()
		{

		}

		[XmlIgnore]
		public TradingItem TradingItem {
			get { return Content.GetTradingItemByItemID (ItemID); }
		}

		public void Update (StoreOffer offer)
		{
			if (Version < offer.Version) {
				ItemID = offer.ItemID;

				Version = offer.Version;
			}
		}
	}
}
