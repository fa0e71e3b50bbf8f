/*
 * Checks ContentStoreParser.Parse against the catalogue.json test data in three ways: a first
 * parse into an empty Content, a second parse into the same Content that must replace or drop
 * entries, and text without the completion marker, which must be ignored. Two tests also go
 * through Content.Instance. One shows that a newer version updates a set object in place. The
 * other saves with ContentLoader.Save, edits the saved XML and reads it back with
 * ContentLoader.Load.
 */
using System.IO;
using System.Linq;
using DLC;
using DLC.Marshalling;
using Xunit;

public class CatalogueTests
{
	[Fact]
	public void ParseFillsEveryPartOfTheContent()
	{
		var content = ContentStoreParser.Parse(TestSetup.Data("catalogue.json"), new Content());

		// Assert.Equal compares the key sequences in order, so the sets are expected in the order
		// the catalogue lists them.
		Assert.Equal(new[] { "Nature", "Castles" }, content.PictureSets.Keys);
		Assert.Equal(3, content.PictureSets["Nature"].Pictures.Length);
		Assert.Equal("Forests and lakes", content.PictureSets["Nature"].Description);
		Assert.Equal(new[] { "packs" }, content.StoreSections.Keys);
		Assert.Equal(100, content.TradingItems["item_castles"].Cost);
		Assert.Equal(new[] { "bundle_all" }, content.StoreBundles.Keys);
		Assert.Equal(new[] { "banner_castles" }, content.StoreBanners.Keys);
		Assert.Equal(new[] { "offer_week" }, content.StoreOffers.Keys);
		Assert.Equal(new[] { "new" }, content.StoreCoverRibbons.Keys);
		Assert.Equal(new[] { "wood" }, content.GameBackgrounds.Keys);
		Assert.Equal(new[] { "calm" }, content.SoundTracks.Keys);
		Assert.Equal(new[] { "tips" }, content.StringSetsStorage.Keys);
		Assert.Equal(new[] { "house" }, content.Networks.Keys);
	}

	[Fact]
	public void SecondParseDropsWhatTheCatalogueNoLongerLists()
	{
		var content = ContentStoreParser.Parse(TestSetup.Data("catalogue.json"), new Content());
		// Two text edits make the smaller catalogue: the ribbon entry with id new is cut out, and
		// the package id Castles becomes RetroCars, so Castles is no longer listed.
		string smaller = TestSetup.Data("catalogue.json")
			.Replace("{ \"ribbon_id\": \"new\", \"version\": 1 }", "")
			.Replace("\"package_id\": \"Castles\"", "\"package_id\": \"RetroCars\"");

		ContentStoreParser.Parse(smaller, content);

		// OrderBy with a boolean key is a stable sort that puts RetroCars last, false before true,
		// so this checks which sets are present whatever position the reparse gave them.
		Assert.Equal(new[] { "Nature", "RetroCars" }, content.PictureSets.Keys.OrderBy(k => k == "RetroCars"));
		Assert.Empty(content.StoreCoverRibbons);
		// A section the edits did not touch keeps its one entry through the reparse.
		Assert.Equal(new[] { "calm" }, content.SoundTracks.Keys);
	}

	[Fact]
	public void ANewerVersionOfASetIsCountedAnewFromItsPictures()
	{
		Content.Instance = ContentStoreParser.Parse(TestSetup.Data("catalogue.json"), new Content());
		// The same PictureSet object is held across the reparse, so the asserts after it show that
		// the set was updated in place.
		var nature = Content.Instance.PictureSets["Nature"];
		Assert.True(nature.AvailableSize == 3 && nature.CoverPath == nature.Pictures[0].CoverPath);

		// The version goes from 2 to 3, with size 4 and cover_index 3, and the set's pictures are
		// rebuilt from the new size; the cover then follows picture 3.
		ContentStoreParser.Parse(TestSetup.Data("catalogue.json").Replace("\"size\": 3, \"version\": 2", "\"size\": 4, \"version\": 3, \"cover_index\": 3"), Content.Instance);

		Assert.True(nature.AvailableSize == 4 && nature.GetAvailablePicture(3) == nature.Pictures[3]);
		Assert.Equal(nature.Pictures[3].CoverPath, nature.CoverPath);
	}

	[Fact]
	public void TextWithoutTheCompletionMarkerLeavesTheContentAsItWas()
	{
		var content = ContentStoreParser.Parse(TestSetup.Data("catalogue.json"), new Content());
		// If this text were applied, renaming Nature to Lakes would change the keys, so unchanged
		// keys show that text without json_loaded_compleatly is skipped.
		string truncated = TestSetup.Data("catalogue.json").Replace("\"json_loaded_compleatly\": true,", "").Replace("Nature", "Lakes");

		var result = ContentStoreParser.Parse(truncated, content);

		// The Content passed in comes back, not a new one.
		Assert.Same(content, result);
		Assert.Equal(new[] { "Nature", "Castles" }, content.PictureSets.Keys);
	}

	[Fact]
	public void SavedContentLoadsBackWithTheSamePictureSets()
	{
		Content.Instance = ContentStoreParser.Parse(TestSetup.Data("catalogue.json"), new Content());
		ContentLoader.Save();
		// With the instance cleared, Load has only the saved file to build the content from.
		Content.Instance = null;
		// A save whose pictures hold no status entries.
		string saved = FileUtils.CombinePath(Location.Local, "Content_v2.xml");
		// Removing the empty Status elements checks that a picture without them loads with
		// UNDEFINED status.
		File.WriteAllText(saved, File.ReadAllText(saved).Replace("<Status />", ""));

		ContentLoader.Load();

		var sets = Content.Instance.PictureSets;
		Assert.Equal(new[] { "Nature", "Castles" }, sets.Keys);
		Assert.Equal(PictureStatusState.UNDEFINED, sets["Nature"].Pictures[0].GetStatus(0));
		Assert.Equal("Forests and lakes", sets["Nature"].Description);
		Assert.Equal(2, sets["Nature"].Version);
		// Each picture's index within its set is restored, in order 0, 1, 2.
		Assert.Equal(new[] { 0, 1, 2 }, sets["Nature"].Pictures.Select(p => p.IndexInPictureSet));
		Assert.Equal("item_castles", Content.Instance.TradingItems["item_castles"].ItemID);
	}
}
