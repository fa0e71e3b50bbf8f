/*
 * Describes a store bundle: its own trading item ID plus the IDs of the items it contains. It is
 * filled from a JSON node or by XML serialization. TradingItem and TradingItems resolve those IDs
 * through Content on each read. Update merges a newer version.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System.Xml.Serialization;

namespace DLC
{
	public class StoreBundle
	{
	
		public int Version;
		public string BundleID = string.Empty;
		public bool SuppressAutoload;
		public string TradingItemID = string.Empty;

		
		[XmlArray ("Items")]
		[XmlArrayItem ("Item")]
		public string[] ItemsID;
		
		public StoreBundle (JSONNode node)
		{
			this.Version = node ["version"].AsInt;
			this.BundleID = node ["bundle_id"];
			
			this.SuppressAutoload = node ["suppress_autoload"].AsBool;
			this.TradingItemID = node ["item_id"];
			
			JSONArray itemsArray = node ["items"] as JSONArray;
			// The array is sized from the JSON items count and filled in order.
			ItemsID = new string[itemsArray.Count];
			int i = 0;
			foreach (JSONNode n in itemsArray) {
				ItemsID [i++] = n;
			}
		}
		
		public StoreBundle ()
		{
			
		}
		
		/// <summary>
		/// Gets the trading item. ID purpose
		/// </summary>
		/// <value>The trading item.</value>
		[XmlIgnore]
		public TradingItem TradingItem {
			get { return Content.GetTradingItemByItemID (TradingItemID); }
		}

		/// <summary>
		/// Gets the individual trading items.
		/// </summary>
		/// <value>The individual trading items.</value>
		[XmlIgnore]
		public List<TradingItem> TradingItems {
			get { 
				
				List<TradingItem> retval = new List<TradingItem> ();
				
				// Each ID is looked up separately, so the list matches ItemsID in order and
				// length.
				foreach (string id in ItemsID)
					retval.Add (Content.GetTradingItemByItemID (id));
				
				return retval; 
			}
		}

		/// <summary>
		/// Update the specified bundle.
		/// </summary>
		/// <param name="bundle">Bundle.</param>
		public void Update (StoreBundle bundle)
		{
			// Only a strictly higher incoming Version replaces the fields. Unlike banners,
			// BundleID is copied too.
			if (Version < bundle.Version) {
				BundleID = bundle.BundleID;
				SuppressAutoload = bundle.SuppressAutoload;
				TradingItemID = bundle.TradingItemID;
				ItemsID = bundle.ItemsID;
				
				Version = bundle.Version;
			}
		}
	}
}
