/*
 * Describes a store banner: the image it shows, where and how its caption is drawn, and which
 * trading items it intercepts. Instances are filled from a JSON node or through XML serialization,
 * which uses the parameterless constructor. Only raw IDs and paths are stored. The properties
 * resolve them on each read, through Content lookups, URLManager and the local file location.
 * Update merges a newer copy of the same banner by comparing version numbers.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using SimpleJSON;
using System.Xml.Serialization;

namespace DLC
{
	public class StoreBanner
	{
		
		public int Version;
		public string BannerID = string.Empty;
		public string ItemID = string.Empty;
		public string ImageURL = string.Empty;
		/// <summary>
		/// Zero sizes and a clear colour are the defaults when a banner is built through the
		/// parameterless constructor.
		/// </summary>
		public Vector2 Size = new Vector2 (0, 0);
		public bool ShowText;
		public Vector2 TextPosition = new Vector2 (0, 0);
		public Color32 TextColor = Color.clear;
		public Vector2 TextFieldSize = new Vector2 (0, 0);
		public int FontSize;
		/// <summary>
		/// Serialized as an Intercepts element with one Item per ID. It starts as an empty array,
		/// so Intercepts yields an empty list when no IDs are set.
		/// </summary>
		[XmlArray ("Intercepts")]
		[XmlArrayItem ("Item")]
		public string[] InterceptsIDs = new string[0];
		
		
		public StoreBanner (JSONNode node)
		{
			this.Version = node ["version"].AsInt;
			this.BannerID = node ["banner_id"];
			this.ItemID = node ["item_id"];
			this.ImageURL = node ["image_url"];
			this.Size = new Vector2 (node ["width"].AsInt, node ["height"].AsInt);
			this.ShowText = node ["show_text"].AsBool;
			this.TextPosition = new Vector2 (node ["text_position"] ["left"].AsInt, node ["text_position"] ["bottom"].AsInt);
			// Reads four floats in order into a Color, which is converted to Color32, so a
			// component of 1.0 becomes 255.
			this.TextColor = new Color (node ["color"] [0].AsFloat, node ["color"] [1].AsFloat, node ["color"] [2].AsFloat, node ["color"] [3].AsFloat);
			this.TextFieldSize = new Vector2 (node ["text_size"] ["width"].AsInt, node ["text_size"] ["height"].AsInt);
			this.FontSize = node ["text_size"] ["font"].AsInt;
			// When intercepts is not a JSON array, the empty default is kept.
			if (node ["intercepts"] as JSONArray != null) {
				InterceptsIDs = new string[(node ["intercepts"] as JSONArray).Count];


				int i = 0;
				foreach (JSONNode n in node["intercepts"] as JSONArray) {
						InterceptsIDs [i++] =n;
				}
			}
		}
		
		public StoreBanner ()
		{
			
		}
		
		
		/// <summary>
		/// Gets the intercepts.
		/// </summary>
		/// <value>The intercepts.</value>
		[XmlIgnore]
		public List<TradingItem> Intercepts {
			// Builds a new list on every read, resolving each ID in InterceptsIDs order.
			get { 
				
				List<TradingItem> retVal = new List<TradingItem> ();
				
				foreach (string id in InterceptsIDs)
					retVal.Add (Content.GetTradingItemByItemID (id));
				
				return retVal; 
			}
		}
		
		public bool CanIntercept (string id)
		{
			// Rebuilds the whole intercept list on each call before checking membership of the
			// looked-up item.
			return Intercepts.Contains (Content.GetTradingItemByItemID (id));
		}
		
		/// <summary>
		/// Gets the full URL of the image.
		/// </summary>
		/// <value>The<see cref="T:DLC.StoreBanner"/> full image URL.</value>
		[XmlIgnore]
		public string FullImageURL {
			get {
				return URLManager.AddPrefix (ImageURL);
			}
		}
		
		/// <summary>
		/// Checks if the banner file is already available
		/// </summary>
		/// <value><c>true</c> if file is available; otherwise, <c>false</c>.</value>
		public bool isCoverAvailable
		{ 
			get 
			{ 
				return File.Exists (CoverPath);
			} 
		}

		[XmlIgnore]
		public string CoverPath {
			get {
				// ImageURL is also used as the cover's relative path under the local location.
				return FileUtils.CombinePath (Location.Local, ImageURL);
			}
		}
		
		[XmlIgnore]
		public TradingItem TradingItem {
			get {
				return Content.GetTradingItemByItemID (ItemID);
			}
		}
		
		[XmlIgnore]
		public string Text {
			get {
				return string.Empty;
			}
		}
		
		
		public void Update (StoreBanner banner)
		{
			// Copies only when the incoming Version is strictly greater. For example, a local 3
			// takes a 4 but ignores another 3. BannerID is never replaced, and the incoming
			// InterceptsIDs array is shared rather than copied.
			if (Version < banner.Version) {
				ItemID = banner.ItemID;
				ImageURL = banner.ImageURL;
				Size = banner.Size;
				ShowText = banner.ShowText;
				TextPosition = banner.TextPosition;
				TextColor = banner.TextColor;
				TextFieldSize = banner.TextFieldSize;
				FontSize = banner.FontSize;
				InterceptsIDs = banner.InterceptsIDs;
				Version = banner.Version;
			}
		}
		
	}
}
