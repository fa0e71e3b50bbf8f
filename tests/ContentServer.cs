using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

// The content server's stand-in (stubs/server, copied beside the tests) on a free loopback port,
// served by python's http.server for as long as the test holds it.
sealed class ContentServer : IDisposable
{
	public static readonly int Port = FreePort();
	readonly Process process;

	static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public ContentServer()
	{
		var start = new ProcessStartInfo("python3", "-m http.server " + Port + " --bind 127.0.0.1 --directory \"" + Path.Combine(AppContext.BaseDirectory, "server") + "\"")
		{
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		process = Process.Start(start);
		for (int i = 0; i < 100; i++, Thread.Sleep(50))
			try
			{
				using (new TcpClient("127.0.0.1", Port))
					return;
			}
			catch (SocketException)
			{
			}
	}

	public void Dispose()
	{
		process.Kill();
		process.WaitForExit();
		process.Dispose();
	}
}
