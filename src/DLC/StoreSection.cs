using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SimpleJSON;

namespace DLC
{
	/// <summary>
	/// A titled row of the store. ItemsID holds picture set aliases, or banner IDs when the
	/// section lists banners; sections are shown in ascending Order.
	/// </summary>
	public class StoreSection : IComparable<StoreSection>
	{
		public int Version;
		public string SectionID = string.Empty;
		public string Name = string.Empty;
		public int Order;
		public StoreSectionContentType ContentType;
		public bool AlwaysShowInFilter;

		[XmlArray ("Items")]
		[XmlArrayItem ("Item")]
		public string[] ItemsID = new string[0];

		public StoreSection (JSONNode node)
		{
			this.Version = node ["version"].AsInt;
			this.SectionID = node ["section_id"];
			this.Name = node ["name"];
			this.Order = node ["order"].AsInt;
			Enum.TryParse<StoreSectionContentType> ((string)node ["content_type"], true, out this.ContentType);
			this.AlwaysShowInFilter = node ["always_show_in_filter"].AsBool;

			JSONArray itemsArray = node ["items"] as JSONArray;
			if (itemsArray != null) {
				ItemsID = new string[itemsArray.Count];
				int i = 0;
				foreach (JSONNode n in itemsArray) {
					ItemsID [i++] = n;
				}
			}
		}

		public StoreSection ()
		{

		}

		/// <summary>
		/// Name of the section's object in the store view.
		/// </summary>
		[XmlIgnore]
		public string SectionUIObjectName {
			get { return "Section " + SectionID; }
		}

		/// <summary>
		/// The section's picture sets, in the listed order; null where the alias is unknown.
		/// </summary>
		[XmlIgnore]
		public List<PictureSet> PictureSets {
			get {
				List<PictureSet> retval = new List<PictureSet> ();

				foreach (string id in ItemsID)
					retval.Add (Content.GetPictureSet (id));

				return retval;
			}
		}

		/// <summary>
		/// The section's banners, in the listed order; null where the ID is unknown.
		/// </summary>
		[XmlIgnore]
		public List<StoreBanner> Banners {
			get {
				List<StoreBanner> retval = new List<StoreBanner> ();

				foreach (string id in ItemsID)
					retval.Add (Content.GetBanner (id));

				return retval;
			}
		}

		public int CompareTo (StoreSection other)
		{
			return Order.CompareTo (other.Order);
		}

		public void Update (StoreSection section)
		{
			if (Version < section.Version) {
				Name = section.Name;
				Order = section.Order;
				ContentType = section.ContentType;
				AlwaysShowInFilter = section.AlwaysShowInFilter;
				ItemsID = section.ItemsID;

				Version = section.Version;
			}
		}
	}
}
