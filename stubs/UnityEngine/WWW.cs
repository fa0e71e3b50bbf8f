// Stand-in for UnityEngine.WWW: fetches a URL. http:// and https:// go through HttpClient in the
// background; file:// (or a plain path) is read from disk at once. A coroutine that yields the
// request waits until it is done. Game time runs faster than real time here, so each frame first
// gives the running downloads up to a second of real time in all (Settle), and a download from a
// server that answers finishes within a frame or two of game time.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		static readonly System.Collections.Generic.List<WWW> running = new System.Collections.Generic.List<WWW>();
		const int SettleBudget = 1000;

		readonly string url;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		readonly ManualResetEventSlim finished = new ManualResetEventSlim();
		int settled;
		byte[] data = new byte[0];
		string failure;
		long received, total = -1;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				lock (running)
					running.Add(this);
				Task.Run(Download);
			}
			else
				ReadFile();
		}

		void ReadFile()
		{
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
			while (path.StartsWith("//"))
				path = path.Substring(1);
			try
			{
				data = File.ReadAllBytes(path);
				received = data.Length;
			}
			catch (Exception)
			{
				failure = "Couldn't open file " + path;
			}
			done = true;
		}

		async Task Download()
		{
			try
			{
				using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
				{
					Interlocked.Exchange(ref total, response.Content.Headers.ContentLength ?? -1);
					var buffer = new MemoryStream();
					using (var stream = await response.Content.ReadAsStreamAsync(cancel.Token))
					{
						var chunk = new byte[81920];
						int read;
						while ((read = await stream.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
						{
							buffer.Write(chunk, 0, read);
							Interlocked.Add(ref received, read);
						}
					}
					data = buffer.ToArray();
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			done = true;
			finished.Set();
			lock (running)
				running.Remove(this);
		}

		/// <summary>Waits for each running download, up to its share of real time; the PlayerLoop calls it each frame.</summary>
		internal static void Settle()
		{
			WWW[] downloads;
			lock (running)
				downloads = running.ToArray();
			foreach (var download in downloads)
			{
				if (download.settled >= SettleBudget)
					continue;
				var clock = System.Diagnostics.Stopwatch.StartNew();
				download.finished.Wait(SettleBudget - download.settled);
				download.settled += (int)clock.ElapsedMilliseconds + 1;
			}
		}

		public override bool keepWaiting { get { return !done; } }

		public bool isDone { get { return done; } }

		public float progress
		{
			get
			{
				long all = Interlocked.Read(ref total);
				return done ? 1f : all > 0 ? Interlocked.Read(ref received) / (float)all : 0f;
			}
		}

		/// <summary>Null while the request runs or when it succeeded.</summary>
		public string error { get { return done ? failure : null; } }

		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public int bytesDownloaded { get { return (int)Interlocked.Read(ref received); } }
		public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

		/// <summary>A new texture decoded from the bytes.</summary>
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}
		public Texture2D textureNonReadable { get { return texture; } }

		public AudioClip GetAudioClip(bool threeD, bool stream) { return AudioClip.Read(bytes, Path.GetFileNameWithoutExtension(url)); }

		public void Dispose() { cancel.Cancel(); }
	}
}
