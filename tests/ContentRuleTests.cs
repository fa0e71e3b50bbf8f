/*
 * Unit-level checks of the pieces that the content jobs use. They cover DownloaderTask's attempt
 * counting and events, MonoDownloader's three concurrent slots and task reuse, and
 * LocalTextureRequest's choice between a local file and the server prefix. They also cover
 * LocalTextureLoader after a failed save, UnZip's path filtering and main-thread callback,
 * DateFrame's day range, PictureSet status from files on disk and dates, and the offline random
 * cover. Several tests parse the server's content.json into Content.Instance, advance game time
 * with PlayerLoop, and start a ContentServer when real HTTP is needed.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using DLC;
using DLC.Downloader;
using DLC.Marshalling;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The rules that the content jobs rest on.
public class ContentRuleTests
{
	[Fact]
	public void DownloaderTaskSavesOnSuccessAndCallsBackAFailureOnlyAfterItsSixthAttempt()
	{
		string dir = Host.NewDataDir(), from = Path.Combine(dir, "a.txt"), to = Path.Combine(dir, "b.txt");
		File.WriteAllText(from, "x");
		int calls = 0;
		var ok = new DownloaderTask("file://" + from, to);
		ok.taskFinished += t => { };
		ok.taskFinishedSucsess += t => calls++;
		ok.Start();
		// For a local file, one Update after Start is enough to finish and write the target.
		ok.Update();
		Assert.True(ok.IsSuccesfull && calls == 1 && File.ReadAllText(to) == "x");

		var bad = new DownloaderTask("file://" + Path.Combine(dir, "none.txt"), Path.Combine(dir, "c.txt"));
		bad.taskFinished += t => { };
		bad.taskFinishedSucsess += t => calls++;
		// Five Start and Update rounds on a missing file leave the task Failed while its
		// taskFinishedSucsess handler has not run, so calls is still 1.
		for (int i = 0; i < 5; i++)
		{
			bad.Start();
			bad.Update();
		}
		Assert.True(bad.Failed && calls == 1);
		bad.Start();
		bad.Update();
		// On the sixth attempt the taskFinishedSucsess handler runs, raising calls to 2, yet
		// IsSuccesfull is false and no file exists at To.
		Assert.True(calls == 2 && bad.CurrentAttempt == 6 && !bad.IsSuccesfull && !File.Exists(bad.To));

		// A pack whose download fails for good (no server) is not unpacked from a partial archive on disk.
		Content.Instance = ContentStoreParser.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "server", "content.json")), new Content());
		PictureSet flowers = Content.GetPictureSet("Flowers");
		Directory.CreateDirectory(Path.GetDirectoryName(flowers.ArchivePath));
		// Only the first 1500 bytes of the real archive are written, leaving an incomplete zip on
		// disk before the request.
		File.WriteAllBytes(flowers.ArchivePath, File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "server", "Flowers.zip")).Take(1500).ToArray());
		ContentLoader.RequestArchive("Flowers");
		// No ContentServer is running during these 310 seconds of game time; the set stays
		// DOWNLOADING and nothing is unpacked from the partial file.
		PlayerLoop.Run(310);
		Assert.True(flowers.Status == PictureSetStatus.DOWNLOADING && !File.Exists(flowers.Pictures[0].TexturePath));
	}

	[Fact]
	public void MonoDownloaderRunsThreeTasksAtOnceAndForgetsThemWhenDone()
	{
		string dir = Host.NewDataDir();
		var downloader = new GameObject("Downloader").AddComponent<MonoDownloader>();
		for (int i = 0; i < 5; i++)
		{
			File.WriteAllText(Path.Combine(dir, i + ".txt"), "x");
			// Five local downloads into got/ are queued, each with null as the third argument.
			downloader.StartDownload("file://" + Path.Combine(dir, i + ".txt"), Path.Combine(dir, "got", i + ".txt"), null);
		}
		string first = "file://" + Path.Combine(dir, "0.txt");
		// Two requests for the same source URL return the same task even though their targets
		// differ, so a request is matched to a task by URL.
		Assert.Same(downloader.StartDownload(first, Path.Combine(dir, "other.txt"), null), downloader.StartDownload(first, Path.Combine(dir, "got", "0.txt"), null));

		PlayerLoop.Frame();
		// After one frame, three tasks are active and all five are tracked, so the other two wait
		// for a slot.
		Assert.True(downloader.ActiveSlots == 3 && downloader.TotalTasks == 5 && downloader.HasTask(first));
		PlayerLoop.Run(0.2f);
		// A finished task is removed, so HasTask turns false once its file is written.
		Assert.False(downloader.HasTask(first));
		Assert.Equal(5, Directory.GetFiles(Path.Combine(dir, "got")).Length);

		// A failed task waiting for its retry is the one a new request gets, and a stop keeps it from running again.
		string missing = "file://" + Path.Combine(dir, "none.txt");
		var failed = downloader.StartDownload(missing, Path.Combine(dir, "got", "none.txt"), null);
		PlayerLoop.Run(0.2f);
		// After a failed attempt, a new request for the same URL gets back that same task object.
		Assert.Same(failed, downloader.StartDownload(missing, Path.Combine(dir, "got", "none.txt"), null));
		downloader.StopDownload(failed);
		PlayerLoop.Run(61);
		// Even after 61 seconds of game time CurrentAttempt is still 1, so the stopped task did
		// not run again.
		Assert.Equal(1, failed.CurrentAttempt);
	}

	[Fact]
	public void LocalTextureRequestReadsALocalCopyAndDownloadsAndKeepsTheRest()
	{
		string stored = FileUtils.CombinePath(Location.Local, "Stored", "a.jpg");
		Directory.CreateDirectory(Path.GetDirectoryName(stored));
		File.WriteAllText(stored, "x");

		Assert.Equal("file://" + stored, new LocalTextureRequest(stored, null).PrefixedPath);
		Assert.Equal("file://" + stored, new LocalTextureRequest("Stored/a.jpg", null).PrefixedPath);
		var remote = new LocalTextureRequest("Remote/c.jpg", null);
		// A path with no local copy goes through URLManager.AddPrefix instead.
		Assert.Equal(URLManager.AddPrefix("Remote/c.jpg"), remote.PrefixedPath);
		// saveImageToLocal writes the bytes under Location.Local at the request's relative path,
		// and a later request for that path then resolves locally.
		remote.saveImageToLocal(new byte[] { 1 });
		Assert.Equal("file://" + FileUtils.CombinePath(Location.Local, "Remote/c.jpg"), new LocalTextureRequest("Remote/c.jpg", null).PrefixedPath);
		// A bare file name with no folder is saved directly under Location.Local.
		new LocalTextureRequest("d.jpg", null).saveImageToLocal(new byte[] { 1 });
		Assert.True(File.Exists(FileUtils.CombinePath(Location.Local, "d.jpg")));
	}

	[Fact]
	public void LocalTextureLoaderFreesTheSlotOfATextureThatCannotBeSaved()
	{
		// A directory is created where the texture file would go, so saving the downloaded image
		// there fails.
		Directory.CreateDirectory(FileUtils.CombinePath(Location.Local, "Banners", "premium.jpg"));
		using (new ContentServer())
		{
			LocalTextureLoader.RequestTexture(null, "Banners/premium.jpg", null);
			PlayerLoop.Run(1f);
		}

		// isLoaded is true after the run, so the loader's slot was freed despite the failed save.
		Assert.True(LocalTextureLoader.isLoaded);
	}

	[Fact]
	public void UnZipSkipsEntriesOutsideItsFolderAndReportsOnTheMainThread()
	{
		string dir = Host.NewDataDir(), zip = Path.Combine(dir, "pack.zip"), outside = Path.Combine(dir, "outside.txt");
		// One entry lies inside pack/; the other climbs out with ../, which from dir/out would
		// land at dir/outside.txt.
		using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
			foreach (string name in new[] { "pack/a.txt", "../outside.txt" })
				using (var writer = new StreamWriter(archive.CreateEntry(name).Open()))
					writer.Write("x");
		string reported = null;
		int thread = 0;
		UnZip.unZipFile(zip, Path.Combine(dir, "out"), "pack", (done, alias) => { reported = done + " " + alias; thread = Environment.CurrentManagedThreadId; });
		// Up to 200 frames, with a 10 ms sleep after each, give the background unzip time to
		// finish and a frame time to deliver its callback.
		for (int i = 0; i < 200 && reported == null; i++, System.Threading.Thread.Sleep(10))
			PlayerLoop.Frame();

		Assert.Equal("True pack", reported);
		// The callback ran on the test's own thread, so a frame delivered it rather than the
		// worker.
		Assert.Equal(Environment.CurrentManagedThreadId, thread);
		Assert.True(File.Exists(Path.Combine(dir, "out", "pack", "a.txt")) && !File.Exists(outside));

		// A pack whose corrupt archive fails to unpack at a fetch is downloaded again by the next fetch.
		_ = ContentLoader.Instance;
		Content.Instance = ContentStoreParser.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "server", "content.json")), new Content());
		PictureSet mountains = Content.GetPictureSet("Mountains");
		Directory.CreateDirectory(Path.GetDirectoryName(mountains.ArchivePath));
		// The archive file holds plain text, so unpacking fails; the status is set to NOT_UNPACKED
		// by hand.
		File.WriteAllText(mountains.ArchivePath, "zip");
		mountains.Status = PictureSetStatus.NOT_UNPACKED;
		using (new ContentServer())
			for (int fetch = 0; fetch < 2; fetch++)
			{
				ContentLoader.Fetch();
				for (int i = 0; i < 200; i++, System.Threading.Thread.Sleep(10))
					PlayerLoop.Frame();
			}
		Assert.True(Content.GetPictureSet("Mountains").isAvailable);
	}

	[Fact]
	public void DateFrameIsActiveFromItsStartDayToItsEndDay()
	{
		// A frame with no dates, or one built from a missing timeframe node, is active.
		Assert.True(new DateFrame().IsActive);
		Assert.True(new DateFrame(JSON.Parse("{}")["timeframe"]).IsActive);
		// Starting and ending today counts as active, so both end days are included.
		Assert.True(new DateFrame(DateTime.Now.Date, DateTime.Now.Date).IsActive);
		Assert.False(DateFrame.Expired.IsActive);
		// A frame that starts tomorrow is not active yet.
		Assert.False(new DateFrame(DateTime.Now.Date.AddDays(1), DateTime.MaxValue).IsActive);
		var past = new DateFrame(JSON.Parse("{\"start_date\": \"2000/01/01\", \"end_date\": \"2000/12/31\"}"));
		Assert.False(past.IsActive);
	}

	[Fact]
	public void PictureSetStatusFollowsItsFilesAndDatesAndPaidPicturesAreNotFree()
	{
		Content.Instance = new Content();
		// The set has size 2 but lists one image: picture 0 is marked free, picture 1 is not, and
		// the item_id goes with IsPaid.
		var set = new PictureSet(JSON.Parse("{\"package_id\": \"Rules\", \"name\": \"Rules\", \"availability\": true, \"size\": 2, \"version\": 1, \"item_id\": \"item\", \"images\": [{\"index\": 0, \"free\": true}]}"));
		Assert.True(set.IsPaid && set.Pictures[0].IsFree && !set.Pictures[1].IsFree && set.ShouldBeDisplayed);
		// With nothing on disk, the status is NOT_DOWNLOADED.
		set.UpdateStatus();
		Assert.Equal(PictureSetStatus.NOT_DOWNLOADED, set.Status);

		Directory.CreateDirectory(Path.GetDirectoryName(set.ArchivePath));
		// An archive file alone gives NOT_UNPACKED.
		File.WriteAllText(set.ArchivePath, "zip");
		set.UpdateStatus();
		Assert.True(set.Status == PictureSetStatus.NOT_UNPACKED && !set.isAvailable);

		// Once every picture has its cover and texture file on disk, the set becomes AVAILABLE.
		foreach (string file in set.Pictures.SelectMany(p => new[] { p.CoverPath, p.TexturePath }))
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, "jpg");
		}
		set.UpdateStatus();
		Assert.True(set.Status == PictureSetStatus.AVAILABLE && set.isAvailable);

		// An expired date frame overrides the files: the set becomes OBSOLETE, is no longer
		// available and is no longer displayed.
		set.DateFrame = DateFrame.Expired;
		set.UpdateStatus();
		Assert.True(set.Status == PictureSetStatus.OBSOLETE && !set.isAvailable && !set.ShouldBeDisplayed);
	}

	[Fact]
	public void OfflineARandomCoverIsOneThatIsStored()
	{
		Environment.SetEnvironmentVariable("PUZZLE_OFFLINE", "1");
		var set = new PictureSet(JSON.Parse("{\"package_id\": \"Old_Cars\", \"size\": 3, \"cover_index_is_randomized\": true}"));
		// Only picture 1's cover exists, so offline the random cover can only be that one.
		string stored = set.Pictures[1].CoverPath;
		Directory.CreateDirectory(Path.GetDirectoryName(stored));
		File.WriteAllText(stored, "jpg");

		Assert.Equal(stored, set.CoverPath);
	}
}
