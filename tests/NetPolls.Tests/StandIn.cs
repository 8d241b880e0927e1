using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using Xunit;

namespace NetPolls.Tests
{
	/// <summary>
	/// Starts the SQL Server stand-in on a free port with a fresh database, and gives the library
	/// its settings, pointed at it.
	/// </summary>
	public class StandInFixture : IDisposable
	{
		public static readonly string Root = FindRoot();
		public readonly int Port = FreePort();
		readonly Process process;
		readonly string folder = Path.Combine(Path.GetTempPath(), "netpolls-" + Guid.NewGuid().ToString("N"));

		public StandInFixture()
		{
			Directory.CreateDirectory(folder);
			process = Start("mono", Path.Combine(Root, "stubs/SqlServer/bin/SqlServerStandIn.exe") + " " + Port + " "
				+ Path.Combine(folder, "netpolls.db") + " " + Path.Combine(Root, "002_BriraTorNetPolls/sql/NetPolls.sql"), null);
			WaitForPort(Port);

			// This process stands as a web application whose root holds the library's settings.
			File.WriteAllText(Path.Combine(folder, "web.config"),
				"<?xml version=\"1.0\"?>\n<configuration>\n  <configSections>\n"
				+ "    <section name=\"netPollsSettings\" type=\"System.Configuration.NameValueSectionHandler\" />\n"
				+ "  </configSections>\n  <netPollsSettings>\n"
				+ "    <add key=\"NetPollsConnectionString\" value=\"Data Source=127.0.0.1," + Port + ";Initial Catalog=NetPolls;User ID=netpolls;Password=netpolls\" />\n"
				+ "    <add key=\"DalAssembly\" value=\"BriraTor.NetPolls\" />\n"
				+ "    <add key=\"DalProviderName\" value=\"BriraTor.NetPolls.DataProvider.SqlClientProvider\" />\n"
				+ "  </netPollsSettings>\n</configuration>\n");
			AppDomain.CurrentDomain.SetData(".appPath", folder + "/");
			AppDomain.CurrentDomain.SetData(".appVPath", "/");
			AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
		}

		public static Process Start(string program, string arguments, string environmentName, string environmentValue = null)
		{
			ProcessStartInfo start = new ProcessStartInfo(program, arguments);
			start.UseShellExecute = false;
			if (environmentName != null) start.EnvironmentVariables[environmentName] = environmentValue;
			return Process.Start(start);
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public static void WaitForPort(int port)
		{
			for (int i = 0; i < 300; i++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", port)) return;
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			throw new TimeoutException("nothing listens on port " + port);
		}

		/// <summary>Gives this thread the request context that GlobalConfig reads its cache from.</summary>
		public static void EnterRequest(string url = "http://127.0.0.1/", string query = "")
		{
			HttpContext.Current = new HttpContext(new HttpRequest("", url, query), new HttpResponse(new StringWriter()));
		}

		static string FindRoot()
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(folder, "stubs"))) folder = Path.GetDirectoryName(folder.TrimEnd('/'));
			return folder;
		}

		public void Dispose()
		{
			if (!process.HasExited) process.Kill();
			process.WaitForExit();
			Directory.Delete(folder, true);
		}
	}

	[CollectionDefinition("stand-in")]
	public class StandInCollection : ICollectionFixture<StandInFixture>
	{
	}
}
