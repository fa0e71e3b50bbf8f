using System.Xml.Serialization;
using SimpleJSON;

namespace DLC
{
	/// <summary>
	/// Something the store sells: a picture set or a bundle refers to it by ItemID. ProductID is
	/// the billing store's product, Cost its price in coins.
	/// </summary>
	public class TradingItem
	{
		public int Version;
		public string ItemID = string.Empty;
		public string ProductID = string.Empty;
		public string Name = string.Empty;
		public string Description = string.Empty;
		public int Cost;

		public TradingItem (JSONNode node)
		{
			this.Version = node ["version"].AsInt;
			this.ItemID = node ["item_id"];
			this.ProductID = node ["product_id"];
			this.Name = node ["name"];
			this.Description = node ["description"];
			this.Cost = node ["cost"].AsInt;
		}

		/// <summary>
		/// Constructors. Serialization purpose
		/// </summary>
		public TradingItem ()
		{

		}

		/// <summary>
		/// An item can be stored and bought only with its own ID, a store product and a name.
		/// </summary>
		[XmlIgnore]
		public bool IsValid {
			get {
				return !string.IsNullOrEmpty (ItemID) && !string.IsNullOrEmpty (ProductID) && !string.IsNullOrEmpty (Name);
			}
		}

		/// <summary>
		/// The catalogue picture set that this item sells, or null.
		/// </summary>
		[XmlIgnore]
		public PictureSet SinglePictureSet {
			get {
				foreach (PictureSet pictureSet in Content.Regular.Values) {
					if (pictureSet._itemID == ItemID) {
						return pictureSet;
					}
				}
				return null;
			}
		}

		public void Update (TradingItem item)
		{
			if (Version < item.Version) {
				ProductID = item.ProductID;
				Name = item.Name;
				Description = item.Description;
				Cost = item.Cost;

				Version = item.Version;
			}
		}
	}
}
