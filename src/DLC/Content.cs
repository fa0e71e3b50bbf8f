/*
 * Keeps one shared store of downloadable content, such as trading items, store bundles, banners,
 * offers, ribbons, sections, picture sets, soundtracks, backgrounds, string sets and networks,
 * each in a string-keyed dictionary that XmlSerializer writes and reads. Most static members go
 * through Instance, which calls ContentLoader.Load while the singleton is null. Add methods insert
 * new entries or merge a duplicate key into the stored object. Get methods return null for an
 * empty key, an unknown key or a null singleton. Picture-set lookups also fall back to the static
 * Started, Completed and MyImages sets.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;


namespace DLC
{
	[Serializable]
	public class Content
	{
		/// <summary>
		/// Set through the Instance setter; public fields below are serialized, while members
		/// marked XmlIgnore stay out of the XML.
		/// </summary>
		private static Content _instance;
		[XmlIgnore]
		public const string StartedAlias = "Started";
		[XmlIgnore]
		public const string CompletedAlias = "Completed";

		/// <summary>
		/// Keyed by ItemID. AddTradingItemToInstance only accepts items whose IsValid is true.
		/// </summary>
		public SerializableDictionary<string, TradingItem> TradingItems = new SerializableDictionary<string, TradingItem>();
		/// <summary>
		/// Keyed by BundleID. A duplicate key replaces the stored bundle rather than merging into
		/// it.
		/// </summary>
		public SerializableDictionary<string, StoreBundle> StoreBundles = new SerializableDictionary<string, StoreBundle>();
		public SerializableDictionary<string, StoreBanner> StoreBanners = new SerializableDictionary<string, StoreBanner>();
		/// <summary>
		/// Keyed by Alias. An existing set is only changed by an entry with a strictly higher
		/// Version.
		/// </summary>
		public SerializableDictionary<string, PictureSet> PictureSets = new SerializableDictionary<string, PictureSet>();
		public SerializableDictionary<string, StoreSection> StoreSections = new SerializableDictionary<string, StoreSection>();
		public SerializableDictionary<string, StoreCoverRibbon> StoreCoverRibbons = new SerializableDictionary<string, StoreCoverRibbon>();
		public SerializableDictionary<string, Soundtrack> SoundTracks = new SerializableDictionary<string, Soundtrack>();
		public SerializableDictionary<string, Background> GameBackgrounds = new SerializableDictionary<string, Background>();
		public SerializableDictionary<string, StoreOffer> StoreOffers = new SerializableDictionary<string, StoreOffer>();
		public SerializableDictionary<string, StringSets> StringSetsStorage = new SerializableDictionary<string, StringSets>();
		public SerializableDictionary<string, NetworkInfo> Networks = new SerializableDictionary<string, NetworkInfo>();
		public SerializableDictionary<string, PictureSet> MyImagesPictures = new SerializableDictionary<string, PictureSet>();

		/// <summary>
		/// Every read while _instance is null calls ContentLoader.Load again. The getter then
		/// returns whatever _instance holds, which can still be null, so most static helpers test
		/// for null.
		/// </summary>
		[XmlIgnore]
		public static Content Instance {
			get {
				if (_instance == null)
				{
					ContentLoader.Load();
				}
				return _instance;
			}
			set {
				_instance = value;
			}
		}

		[XmlIgnore]
		public static Dictionary<string, PictureSet> Regular {
			get {
				// With no instance, a new empty dictionary is returned on each read, so anything
				// added to it is lost.
				return Instance == null ? new Dictionary<string, PictureSet>() : Instance.PictureSets;
			}
		}

		[XmlIgnore]
		public static Dictionary<string, PictureSet> MyImagesSets {
			get {
				return Instance == null ? new Dictionary<string, PictureSet>() : Instance.MyImagesPictures;
			}
		}

		[XmlIgnore]
		public static Dictionary<string, StoreBundle> Bundles {
			get {
				return Instance == null ? new Dictionary<string, StoreBundle>() : Instance.StoreBundles;
			}
		}

		[XmlIgnore]
		public static PictureSet Started;

		[XmlIgnore]
		public static PictureSet Completed;

		[XmlIgnore]
		public static PictureSet MyImages;

		[XmlIgnore]
		public static PictureSet DefaultOpenedPackage;

		[XmlIgnore]
		public static PictureSet DownloadedPackage;

		[XmlIgnore]
		public static Picture LastUsed;

		[XmlIgnore]
		public static SerializableDictionary<string, Soundtrack> Tracks {
			get {
				return Instance == null ? new SerializableDictionary<string, Soundtrack>() : Instance.SoundTracks;
			}
		}

		[XmlIgnore]
		public static SerializableDictionary<string, Background> Backgrounds {
			get {
				return Instance == null ? new SerializableDictionary<string, Background>() : Instance.GameBackgrounds;
			}
		}

		[XmlIgnore]
		public static bool IsEmpty {
			get {
				// False, not true, when there is no instance at all; true only for a loaded
				// instance that holds zero picture sets.
				return Instance != null && Instance.PictureSets.Keys.Count == 0;
			}
		}

		/// <summary>
		/// Merges a duplicate SectionID into the stored section with Update, so references to that
		/// section stay valid.
		/// </summary>
		public void AddSectionToInstance(StoreSection section)
		{
			if (!StoreSections.ContainsKey(section.SectionID))
			{
				StoreSections.Add(section.SectionID, section);
			}
			else
			{
				StoreSections[section.SectionID].Update(section);
			}
		}

		public static void AddSection(StoreSection section)
		{
			// Has no null check, so it throws if ContentLoader.Load leaves the instance null.
			Instance.AddSectionToInstance(section);
		}

		public void AddBundleToInstance(StoreBundle bundle)
		{
			if (!StoreBundles.ContainsKey(bundle.BundleID))
			{
				StoreBundles.Add(bundle.BundleID, bundle);
			}
			else
			{
				// Unlike the other Add methods, this swaps in the new object, so references to the
				// old bundle no longer see changes.
				StoreBundles[bundle.BundleID] = bundle;
			}
		}

		public void AddTrackToInstance(Soundtrack Track)
		{
			if (!SoundTracks.ContainsKey(Track.TrackId))
			{
				SoundTracks.Add(Track.TrackId, Track);
			}
			else
			{
				SoundTracks[Track.TrackId].Update(Track);
			}
		}

		public void AddBackgroundToInstance(Background background)
		{
			if (!GameBackgrounds.ContainsKey(background.Name))
			{
				GameBackgrounds.Add(background.Name, background);
			}
			else
			{
				GameBackgrounds[background.Name].Update(background);
			}
		}

		public void AddNetworkToInstance(NetworkInfo networkInfo)
		{
			if (!Networks.ContainsKey(networkInfo.NetworkName))
			{
				Networks.Add(networkInfo.NetworkName, networkInfo);
			}
			else
			{
				Networks[networkInfo.NetworkName].Update(networkInfo);
			}
		}

		public void AddStringSetToInstance(StringSets stringSet)
		{
			if (!StringSetsStorage.ContainsKey(stringSet.SetId))
			{
				StringSetsStorage.Add(stringSet.SetId, stringSet);
			}
			else
			{
				StringSetsStorage[stringSet.SetId].Update(stringSet);
			}
		}

		[XmlIgnore]
		public static List<StoreSection> precompiledStoreSectionStorage;

		/// <summary>
		/// Removes sections listed in precompiledStoreSectionStorage only when more sections are
		/// stored than are listed. With 3 listed and 5 stored, the 3 listed IDs are removed and 2
		/// remain. With 3 listed and 3 stored, nothing happens. Clearing the list afterwards makes
		/// later calls remove nothing.
		/// </summary>
		public void RemovePreCompiledContentFromInstance()
		{
			if (precompiledStoreSectionStorage != null && StoreSections.Values.Count > precompiledStoreSectionStorage.Count)
			{
				foreach (var section in precompiledStoreSectionStorage)
				{
					StoreSections.Remove(section.SectionID);
				}
				precompiledStoreSectionStorage.Clear();
			}
		}


		/// <summary>
		/// Instance method that still writes to the singleton, not to the object it is called on.
		/// </summary>
		public void AddBundle(StoreBundle bundle)
		{
			Instance.AddBundleToInstance(bundle);
		}

		public static StoreBundle GetBundle(string bundleID)
		{
			if (Instance != null)
			{
				if (!string.IsNullOrEmpty(bundleID) && Instance.StoreBundles.ContainsKey(bundleID))
				{
					return Instance.StoreBundles[bundleID];
				}
			}

			return null;
		}

		/// <summary>
		/// Linear scan that returns the first bundle found, in dictionary order, whose
		/// TradingItemID matches.
		/// </summary>
		public static StoreBundle GetBundleByTradingItemID(string tradingItemID)
		{
			if (Instance != null)
			{
				if (!string.IsNullOrEmpty(tradingItemID))
				{
					foreach (var item in Instance.StoreBundles.Values)
					{
						if (item.TradingItemID == tradingItemID)
						{
							return item;
						}
					}
				}
			}

			return null;
		}

		public void AddBannerToInstance(StoreBanner banner)
		{
			if (!StoreBanners.ContainsKey(banner.BannerID))
			{
				StoreBanners.Add(banner.BannerID, banner);
			}
			else
			{
				StoreBanners[banner.BannerID].Update(banner);
			}
		}

		public void AddBanner(StoreBanner banner)
		{
			Instance.AddBannerToInstance(banner);
		}

		public static StoreBanner GetBanner(string bannerID)
		{
			if (Instance != null)
			{
				if (!string.IsNullOrEmpty(bannerID) && Instance.StoreBanners.ContainsKey(bannerID))
				{
					return Instance.StoreBanners[bannerID];
				}
			}

			return null;
		}

		public void AddTradingItemToInstance(TradingItem tradingItem)
		{
			// An invalid item is logged field by field and dropped; it neither adds an entry nor
			// updates an existing one.
			if (!tradingItem.IsValid)
			{
				Debug.LogWarning("NOTVALID");
				Debug.LogWarning(tradingItem.Cost);
				Debug.LogWarning(tradingItem.ItemID);
				Debug.LogWarning(tradingItem.Name);
				Debug.LogWarning(tradingItem.Description);
				Debug.LogWarning(tradingItem.ProductID);

				return;
			}

			if (!TradingItems.ContainsKey(tradingItem.ItemID))
			{
				TradingItems.Add(tradingItem.ItemID, tradingItem);
			}
			else
			{
				TradingItems[tradingItem.ItemID].Update(tradingItem);
			}
		}

		public static void AddTradingItem(TradingItem tradingItem)
		{
			if (Instance != null)
			{
				Instance.AddTradingItemToInstance(tradingItem);
			}
		}

		public static TradingItem GetTradingItemByItemID(string itemID)
		{
			if (Instance != null)
			{
				if (!string.IsNullOrEmpty(itemID) && Instance.TradingItems.ContainsKey(itemID))
				{
					return Instance.TradingItems[itemID];
				}
			}

			return null;
		}

		public void AddRibbonToInstance(StoreCoverRibbon ribbon)
		{
			if (!StoreCoverRibbons.ContainsKey(ribbon.RibbonID))
			{
				StoreCoverRibbons.Add(ribbon.RibbonID, ribbon);
			}
			else
			{
				StoreCoverRibbons[ribbon.RibbonID].Update(ribbon);
			}
		}

		public static NetworkInfo GetNetwork(string NetworkName)
		{
			if (Instance != null)
			{
				if (!string.IsNullOrEmpty(NetworkName) && Instance.Networks.ContainsKey(NetworkName))
				{
					return Instance.Networks[NetworkName];
				}
			}

			return null;
		}

		public static StoreOffer GetStoreOffer(string alias)
		{
			if (Instance != null)
			{
				if (!string.IsNullOrEmpty(alias) && Instance.StoreOffers.ContainsKey(alias))
				{
					return Instance.StoreOffers[alias];
				}
			}

			return null;
		}

		public void AddStoreOfferToInstance(StoreOffer storeOffer)
		{
			if (!StoreOffers.ContainsKey(storeOffer.Alias))
			{
				StoreOffers.Add(storeOffer.Alias, storeOffer);
			}
			else
			{
				StoreOffers[storeOffer.Alias].Update(storeOffer);
			}
		}

		public static StoreCoverRibbon GetStoreCoverRibbon(string ribbonID)
		{
			if (Instance != null)
			{
				if (!string.IsNullOrEmpty(ribbonID) && Instance.StoreCoverRibbons.ContainsKey(ribbonID))
				{
					return Instance.StoreCoverRibbons[ribbonID];
				}
			}

			return null;
		}

		public void AddPictureSetToInstance(PictureSet pictureSet)
		{
			if (!PictureSets.ContainsKey(pictureSet.Alias))
			{
				PictureSets.Add(pictureSet.Alias, pictureSet);
			}
			else
			{
				// An equal or lower Version leaves the stored set untouched. With stored Version
				// 2, incoming 2 is ignored and incoming 3 is merged.
				if (PictureSets[pictureSet.Alias].Version < pictureSet.Version)
				{
					// Update and then UpdatePictures are applied to the stored object, so callers
					// holding that set see the new data.
					PictureSets[pictureSet.Alias].Update(pictureSet);
					PictureSets[pictureSet.Alias].UpdatePictures(pictureSet);
				}
			}
		}

		/// <summary>
		/// Goes through the static MyImagesSets property, so it reads and writes the singleton's
		/// MyImagesPictures, not this object's field. With no instance, the add lands in a
		/// throwaway dictionary.
		/// </summary>
		public void AddMyImagesToInstance(PictureSet pictureSet)
		{
			if (!MyImagesSets.ContainsKey(pictureSet.Alias))
			{
				MyImagesSets.Add(pictureSet.Alias, pictureSet);
			}
			else
			{
				if (MyImagesSets[pictureSet.Alias].Version < pictureSet.Version)
				{
					MyImagesSets[pictureSet.Alias].Update(pictureSet);
					MyImagesSets[pictureSet.Alias].UpdatePictures(pictureSet);
				}
			}
		}

		public static void AddBackground(Background background)
		{
			if (Instance != null)
			{
				Instance.AddBackgroundToInstance(background);
			}
		}

		public static void AddPictureSet(PictureSet pictureSet)
		{
			if (Instance != null)
			{
				Instance.AddPictureSetToInstance(pictureSet);
			}
		}

		public static void AddMyImages(PictureSet pictureSet)
		{
			if (Instance != null)
			{
				Instance.AddMyImagesToInstance(pictureSet);
			}
		}

		/// <summary>
		/// Looks in PictureSets first, then compares the alias with Completed, Started and MyImages
		/// in that order. An alias equal to Started.Alias that is missing from PictureSets returns
		/// Started. Instance is not checked for null here.
		/// </summary>
		public static PictureSet GetPictureSet(string alias)
		{
			if (string.IsNullOrEmpty(alias))
			{
				return null;
			}

			return Instance.PictureSets.ContainsKey(alias)
				? Instance.PictureSets[alias]
				: (Completed != null && alias == Completed.Alias
					? Completed
					: (Started != null && alias == Started.Alias
						? Started
						: (MyImages != null && alias == MyImages.Alias
						? MyImages
						: null)));
		}

		public static Picture GetPictureByAliasAndIndex(string alias, int index)
		{
			if (Instance == null)
			{
				return null;
			}

			// The same alias is passed on to the set's own GetPictureByAliasAndIndex along with
			// the index.
			var pictureSet = GetPictureSet(alias);

			if (pictureSet == null)
			{
				return null;
			}

			return pictureSet.GetPictureByAliasAndIndex(alias, index);
		}

		/// <summary>
		/// Scans only the Regular picture sets and returns the first one whose ProductID matches;
		/// MyImages sets are not searched.
		/// </summary>
		public static PictureSet GetPictureSetByProductID(string productID)
		{
			foreach (PictureSet pictureSet in Content.Regular.Values)
			{
				if (pictureSet.ProductID == productID)
				{
					return pictureSet;
				}
			}
			return null;
		}

		/// <summary>
		/// Matches on the set's Alias field by scanning the values rather than looking up the
		/// dictionary key.
		/// </summary>
		public static PictureSet GetMyImages(string alias)
		{
			foreach (PictureSet pictureSet in Content.MyImagesSets.Values)
			{
				if (pictureSet.Alias == alias)
				{
					return pictureSet;
				}
			}
			return null;
		}

		public static List<StoreBanner> GetInterceptorsFor(string itemID)
		{
			if (Instance == null)
			{
				return new List<StoreBanner>();
			}

			// Banners are selected by their own CanIntercept test, not by any key, so each banner
			// is asked in turn.
			return Instance.StoreBanners.Where(kvp => kvp.Value.CanIntercept(itemID)).Select(kvp => kvp.Value).ToList();
		}
		public static List<StoreOffer> GetOffersFor(string itemID)
		{
			if (Instance == null)
			{
				return new List<StoreOffer>();
			}

			// Matches offers through the ItemID of their TradingItem, so each stored offer must
			// have a TradingItem set or this query throws.
			return Instance.StoreOffers.Where(kvp => kvp.Value.TradingItem.ItemID == itemID).Select(kvp => kvp.Value).ToList();
		}

		public static PictureSet GetActivePictureSet()
		{
			// The alias comes from GameState, so the result follows whatever set the game state
			// currently names.
			return Instance == null ? null : GetPictureSet(GameState.PictureSetAlias);
		}

		public static bool IsSetRegular(string key)
		{
			// Checks only the PictureSets dictionary, so Started, Completed and MyImages sets give
			// false unless they are also stored there.
			return Instance == null ? false : Regular.ContainsKey(key);
		}

		public static bool HasSetStatus(string key, PictureSetStatus status)
		{
			// GetPictureSet runs twice, so the fallback order to Completed, Started and MyImages
			// also applies to the status check.
			return Instance == null ? false : GetPictureSet(key) != null && GetPictureSet(key).Status == status;
		}
	}
}
