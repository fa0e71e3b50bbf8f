/*
 * Fills a content model from the store catalogue JSON. Parse first searches the raw text for the
 * completion marker key; if the marker is missing, it logs the text and returns the model
 * untouched. Otherwise it parses the text once with SimpleJSON and runs one method per top-level
 * array, in a fixed order. Each method builds a model object from every array element, records it
 * in a local dictionary by its ID, and hands it to the matching Add...ToInstance method. It then
 * deletes from the model's own storage every ID that did not appear in this parse, so the model
 * ends up holding exactly the IDs of the latest catalogue.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

namespace DLC.Marshalling
{
	public static class ContentStoreParser
	{
		/// <summary>
		/// Names of the top-level arrays in the catalogue; each one is read by one parse method
		/// below.
		/// </summary>
		public const string KEY_SECTIONS 					= "sections";
		public const string KEY_TRADING_ITEMS 				= "trading_items";
		public const string KEY_BUNDLES 					= "bundles";
		public const string KEY_BANNERS 					= "banners";
		public const string KEY_PICTURE_SETS 				= "picture_sets";
		public const string KEY_TRACKS 						= "soundtracks";
		public const string KEY_BACKGROUNDS					= "backgrounds";
		public const string KEY_RIBBONS 					= "ribbons";
		public const string KEY_OFFERS 						= "offers";
		
		public const string KEY_DATE_FRAME 					= "timeframe";
		public const string KEY_VISIBILITY_DATE_FRAME		= "visibility_timeframe";
		
		public const string KEY_FREE_DATE_FRAME 			= "free_timeframe";
		
		public const string KEY_SUPPRESS_STATUS_PAID   		= "suppress_paid_status";
		public const string KEY_HIDE_LOCKED					= "hide_locked";
		public const string KEY_SHOW_LOCK_ICON   			= "show_lock_icon";

		public const string KEY_STRING_SETS   				= "string_sets";
		public const string KEY_NETWORKS   					= "networks";

		// en: Флаг корректности файла
		public const string KEY_JSON_LOADED   = "json_loaded_compleatly";


		public static Content Parse(string jsonString, Content newContentModel)
		{
			// IndexOf scans the whole text, so the marker counts wherever it appears, whether as a
			// key or as a value. A truncated file that lacks it leaves every section of the model
			// unchanged.
			if(jsonString.IndexOf(KEY_JSON_LOADED) == -1)
			{
				Debug.LogError("Error loading json");
				Debug.LogWarning(jsonString);

				return newContentModel;
			}

			// If any array holds two entries with the same ID, Dictionary.Add throws in that
			// array's method and the methods after it do not run, which leaves the model partly
			// refreshed.
			JSONNode json = JSON.Parse (jsonString);
			parseStoreSection (json, newContentModel);
			parseStoreBanners (json, newContentModel);
			parseTradingItems (json, newContentModel);
			parseBundles (json, newContentModel);
			parseOffers (json,newContentModel);
			parseRibbons (json, newContentModel);

			parsePictureSets (json, newContentModel);
			
			parseBackgrounds (json, newContentModel);
			parseTracks (json, newContentModel);
			
			parseStringSets (json, newContentModel);
			

			parseNetworks (json, newContentModel);
			
			return newContentModel;
		}

		/// <summary>
		/// String sets are keyed by SetId and reconciled against StringSetsStorage.
		/// </summary>
		private static void parseStringSets(JSONNode contentStoreModel, Content newContentModel)
		{
			JSONArray stringSetsList = contentStoreModel[KEY_STRING_SETS].AsArray;
			Dictionary <string, StringSets> parsedStringSets = new Dictionary<string, StringSets>();
			
			foreach (JSONNode stringSetsNode in stringSetsList) 
			{
				StringSets newStringSet = new StringSets(stringSetsNode);
				// A duplicate SetId throws here, before that set is handed to the model.
				parsedStringSets.Add(newStringSet.SetId,newStringSet);

				newContentModel.AddStringSetToInstance(newStringSet);
			}
			
			// ToList takes a snapshot, because removing entries from StringSetsStorage while
			// enumerating it directly would throw.
			var storageKeys = newContentModel.StringSetsStorage.ToList();
			
			foreach (var setIdKey in storageKeys)
			{
				// Example: if storage holds sets a and b and the JSON lists only a, then a stays
				// and b is removed.
				if(!parsedStringSets.ContainsKey(setIdKey.Key))
				{
					newContentModel.StringSetsStorage.Remove(setIdKey.Key);
				}
			}
		}

		/// <summary>
		/// Keyed by Name, so two backgrounds with the same name in the array throw; reconciled
		/// against GameBackgrounds.
		/// </summary>
		private static void parseBackgrounds (JSONNode contentStoreModel, Content newContentModel)
		{			
			JSONArray backgroundsList = contentStoreModel[KEY_BACKGROUNDS].AsArray;
			Dictionary <string, Background> parsedBackgrounds = new Dictionary<string, Background>();

			foreach (JSONNode backgroundNode in backgroundsList) 
			{
				Background newBackground = new Background(backgroundNode);
				parsedBackgrounds.Add(newBackground.Name,newBackground);

				newContentModel.AddBackgroundToInstance(newBackground);
			}
			
			var storageKeys = newContentModel.GameBackgrounds.ToList();

			foreach (var backgroundName in storageKeys)
			{
				if(!parsedBackgrounds.ContainsKey(backgroundName.Key))
				{
					newContentModel.GameBackgrounds.Remove(backgroundName.Key);
				}
			}
		}
		
		/// <summary>
		/// Same refresh pattern, keyed by TrackId and reconciled against SoundTracks.
		/// </summary>
		private static void parseTracks (JSONNode contentStoreModel, Content newContentModel)
		{			
			JSONArray soundtracksList = contentStoreModel[KEY_TRACKS].AsArray;
			Dictionary <string, Soundtrack> parsedTracks = new Dictionary<string, Soundtrack>();

			foreach (JSONNode soundtrackNode in soundtracksList) 
			{
				Soundtrack newTrack = new Soundtrack(soundtrackNode);
				parsedTracks.Add(newTrack.TrackId,newTrack);

				newContentModel.AddTrackToInstance(newTrack);
			}
			
			var storageKeys = newContentModel.SoundTracks.ToList();

			foreach (var soundtrackId in storageKeys)
			{
				if(!parsedTracks.ContainsKey(soundtrackId.Key))
				{
					newContentModel.SoundTracks.Remove(soundtrackId.Key);
				}
			}
		}

		/// <summary>
		/// Keyed by NetworkName against Networks; Parse runs this one last.
		/// </summary>
		private static void parseNetworks (JSONNode contentStoreModel, Content newContentModel)
		{
			JSONArray networksList = contentStoreModel[KEY_NETWORKS].AsArray;
			Dictionary <string, NetworkInfo> parsedNetworks = new Dictionary<string, NetworkInfo>();

			foreach (JSONNode networkNode in networksList) 
			{
				NetworkInfo newNetwork = new NetworkInfo(networkNode);
				parsedNetworks.Add(newNetwork.NetworkName,newNetwork);

                newContentModel.AddNetworkToInstance(newNetwork);
			}
			
			var storageKeys = newContentModel.Networks.ToList();

			foreach (var networkName in storageKeys)
			{
				if(!parsedNetworks.ContainsKey(networkName.Key))
				{
					newContentModel.Networks.Remove(networkName.Key);
				}
			}
		}

		/// <summary>
		/// Keyed by Alias and reconciled against PictureSets.
		/// </summary>
		private static void parsePictureSets (JSONNode contentStoreModel, Content newContentModel)
		{			
			JSONArray picturesSetsList = contentStoreModel[KEY_PICTURE_SETS].AsArray;
			Dictionary <string, PictureSet> parsedPictures = new Dictionary<string, PictureSet>();

			foreach (JSONNode pictureSetNode in picturesSetsList) 
			{
				PictureSet newPictureSet = new PictureSet(pictureSetNode);
				parsedPictures.Add(newPictureSet.Alias,newPictureSet);

				newContentModel.AddPictureSetToInstance(newPictureSet);
			}
			
			var storageKeys = newContentModel.PictureSets.ToList();

			foreach (var pictureAlias in storageKeys)
			{
				if(!parsedPictures.ContainsKey(pictureAlias.Key))
				{
					newContentModel.PictureSets.Remove(pictureAlias.Key);
				}
			}
		}

		/// <summary>
		/// Keyed by RibbonID and reconciled against StoreCoverRibbons.
		/// </summary>
		private static void parseRibbons (JSONNode contentStoreModel, Content newContentModel)
		{
			JSONArray ribbonList = contentStoreModel[KEY_RIBBONS].AsArray;
			Dictionary <string, StoreCoverRibbon> parsedRibbons = new Dictionary<string, StoreCoverRibbon>();

			foreach (JSONNode ribbonNode in ribbonList) 
			{
				StoreCoverRibbon newRibbon = new StoreCoverRibbon(ribbonNode);
				parsedRibbons.Add(newRibbon.RibbonID,newRibbon);

				newContentModel.AddRibbonToInstance(newRibbon);
			}
			
			var storageKeys = newContentModel.StoreCoverRibbons.ToList();

			foreach (var ribbonId in storageKeys)
			{
				if(!parsedRibbons.ContainsKey(ribbonId.Key))
				{
					newContentModel.StoreCoverRibbons.Remove(ribbonId.Key);
				}
			}
		}

		/// <summary>
		/// Keyed by Alias and reconciled against StoreOffers.
		/// </summary>
		private static void parseOffers (JSONNode contentStoreModel, Content newContentModel)
		{
			JSONArray offerList = contentStoreModel[KEY_OFFERS].AsArray;
			Dictionary <string, StoreOffer> parsedOffers = new Dictionary<string, StoreOffer>();

			foreach (JSONNode offerNode in offerList) 
			{
				StoreOffer newOffer = new StoreOffer(offerNode);
				parsedOffers.Add(newOffer.Alias,newOffer);

				newContentModel.AddStoreOfferToInstance(newOffer);
			}

			var storageKeys = newContentModel.StoreOffers.ToList();

			foreach (var offerAlias in storageKeys)
			{
				if(!parsedOffers.ContainsKey(offerAlias.Key))
				{
					newContentModel.StoreOffers.Remove(offerAlias.Key);
				}
			}
		}

		/// <summary>
		/// Keyed by BundleID and reconciled against StoreBundles.
		/// </summary>
		private static void parseBundles (JSONNode contentStoreModel, Content newContentModel)
		{
			JSONArray bundlesList = contentStoreModel[KEY_BUNDLES].AsArray;
			Dictionary <string, StoreBundle> parsedBundles = new Dictionary<string, StoreBundle>();

			foreach (JSONNode bundleNode in bundlesList) 
			{
				StoreBundle newBundle = new StoreBundle(bundleNode);
				parsedBundles.Add(newBundle.BundleID,newBundle);

				newContentModel.AddBundleToInstance(newBundle);
			}
			
			var storageKeys = newContentModel.StoreBundles.ToList();

			foreach (var bundleId in storageKeys)
			{
				if(!parsedBundles.ContainsKey(bundleId.Key))
				{
					newContentModel.StoreBundles.Remove(bundleId.Key);
				}
			}
		}

		/// <summary>
		/// Runs first in Parse; keyed by SectionID against StoreSections.
		/// </summary>
		private static void parseStoreSection (JSONNode contentStoreModel, Content newContentModel)
		{
			JSONArray sectionList = contentStoreModel[KEY_SECTIONS].AsArray;
			Dictionary <string,StoreSection> parsedStoreSections = new Dictionary<string, StoreSection>();

			foreach (JSONNode sectionNode in sectionList) 
			{
				StoreSection newSection = new StoreSection(sectionNode);
				parsedStoreSections.Add(newSection.SectionID,newSection);

				newContentModel.AddSectionToInstance(newSection);
			}
			
			var storageKeys = newContentModel.StoreSections.ToList();

			foreach (var sectionId in storageKeys)
			{
				if(!parsedStoreSections.ContainsKey(sectionId.Key))
				{
					newContentModel.StoreSections.Remove(sectionId.Key);
				}
			}
		}

		private static void parseTradingItems (JSONNode contentStoreModel, Content newContentModel)
		{
			JSONArray itemsList = contentStoreModel[KEY_TRADING_ITEMS].AsArray;

			Dictionary <string,TradingItem> parsedTradingItems = new Dictionary<string, TradingItem>();

			foreach (JSONNode itemNode in itemsList) 
			{
				TradingItem newItem = new TradingItem(itemNode);
				parsedTradingItems.Add(newItem.ItemID, newItem);

				// The model receives a second TradingItem built from the same node, not the
				// instance recorded in parsedTradingItems. Only its ItemID is used in the removal
				// pass below.
				newContentModel.AddTradingItemToInstance(new TradingItem(itemNode));
			}

			var storageKeys = newContentModel.TradingItems.ToList();

			foreach (var tradingItemId in storageKeys)
			{
				if(!parsedTradingItems.ContainsKey(tradingItemId.Key))
				{
					newContentModel.TradingItems.Remove(tradingItemId.Key);
				}
			}
		}		

		/// <summary>
		/// Keyed by BannerID and reconciled against StoreBanners.
		/// </summary>
		private static void parseStoreBanners (JSONNode contentStoreModel, Content newContentModel)
		{
			JSONArray bannersList = contentStoreModel[KEY_BANNERS].AsArray;
			Dictionary <string,StoreBanner> parsedBanners = new Dictionary<string, StoreBanner>();

			foreach (JSONNode bannerNode in bannersList) 
			{
				StoreBanner newBanner = new StoreBanner(bannerNode);
				parsedBanners.Add(newBanner.BannerID, newBanner);

				newContentModel.AddBannerToInstance (newBanner);
			}
			
			var storageKeys = newContentModel.StoreBanners.ToList();

			foreach (var bannerId in storageKeys)
			{
				if(!parsedBanners.ContainsKey(bannerId.Key))
				{
					newContentModel.StoreBanners.Remove(bannerId.Key);
				}
			}
		}
	}
}
