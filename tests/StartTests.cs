/*
 * Runs the host from loading into the main menu and checks the pack list, switching packs, and
 * that a later start restores missing pictures without overwriting ones that are present.
 */
using System.IO;
using System.Linq;
using Xunit;

public class StartTests
{
	static readonly string[] Packs = { "Butterflies", "Castles", "Nature", "RetroCars" };

	[Fact]
	public void TheHostRunsFromLoadingToTheMenuWithTheFourPacks()
	{
		string screen = Host.Run(Host.NewDataDir(), "wait 4;screen");

		Assert.Contains("scene start", screen);
		foreach (var pack in Packs)
			Assert.Contains("/Package " + pack + "/Cover", screen);
		Assert.Contains("Package Butterflies/BorderSelected", screen);
		// Exactly four picture items carry a texture: the pictures of the selected pack.
		Assert.Equal(4, screen.Split('\n').Count(l => l.Contains("/PageItem(Clone)#") && l.Contains("/Picture") && l.Contains("texture=")));
	}

	[Fact]
	public void TappingAnotherPackSelectsItAndShowsItsPictures()
	{
		string output = Host.Run(Host.NewDataDir(), "wait 4;tap Package Nature;screen");

		string screen = output.Substring(output.IndexOf("> screen"));
		Assert.Contains("Package Nature/BorderSelected", screen);
		Assert.DoesNotContain("Package Butterflies/BorderSelected", screen);
		Assert.Equal(4, screen.Split('\n').Count(l => l.Contains("/PageItem(Clone)#") && l.Contains("/Picture") && l.Contains("texture=")));
	}

	[Fact]
	public void ALaterStartCopiesOnlyTheFilesThatAreMissing()
	{
		string data = Host.NewDataDir();
		Host.Run(data, "wait 2");
		// Sorted so the same two files are edited here and checked below.
		var pictures = Directory.GetFiles(data, "Nature_*.jpg", SearchOption.AllDirectories).OrderBy(f => f).ToArray();
		File.WriteAllText(pictures[0], "kept");
		File.Delete(pictures[1]);

		// Both later starts must leave the edited file as it is and refill the deleted one.
		Host.Run(data, "wait 2");
		Host.Run(data, "wait 2");

		Assert.Equal("kept", File.ReadAllText(pictures[0]));
		Assert.True(new FileInfo(pictures[1]).Length > 100);
	}
}
