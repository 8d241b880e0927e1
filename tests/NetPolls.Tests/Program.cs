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
	/// Starts the whole program with the README's start command, on free ports and with a fresh
	/// database, from a copy of the web root whose settings name the stand-in's port. This process
	/// then stands as a web application whose settings point at the same stand-in.
	/// </summary>
	public class ProgramFixture : IDisposable
	{
		public static readonly string Root = FindRoot();
		public readonly int HttpPort = FreePort();
		public readonly int SqlPort = FreePort();
		readonly Process process;
		readonly string folder = Path.Combine(Path.GetTempPath(), "netpolls-" + Guid.NewGuid().ToString("N"));

		public ProgramFixture()
		{
			string webRoot = Path.Combine(folder, "web");
			string source = Path.Combine(Root, "BriraTor.NetPolls.WebAdmin/src");
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				string relative = file.Substring(source.Length + 1);
				if (!(file.EndsWith(".aspx") || file.EndsWith(".ascx") || file.EndsWith(".config") || relative.StartsWith("bin/"))) continue;
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(webRoot, relative)));
				File.Copy(file, Path.Combine(webRoot, relative));
			}
			string config = File.ReadAllText(Path.Combine(webRoot, "web.config")).Replace("127.0.0.1,14330", "127.0.0.1," + SqlPort);
			File.WriteAllText(Path.Combine(webRoot, "web.config"), config);
			// One pooled connection in this process: a call that keeps its connection makes the next one fail.
			File.WriteAllText(Path.Combine(folder, "web.config"), config.Replace("Password=netpolls", "Password=netpolls;Max Pool Size=1;Connect Timeout=3"));

			ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(Root, "start.sh"));
			start.UseShellExecute = false;
			start.EnvironmentVariables["NETPOLLS_HTTP_PORT"] = HttpPort.ToString();
			start.EnvironmentVariables["NETPOLLS_FASTCGI_PORT"] = FreePort().ToString();
			start.EnvironmentVariables["NETPOLLS_SQL_PORT"] = SqlPort.ToString();
			start.EnvironmentVariables["NETPOLLS_RUN_DIR"] = Path.Combine(folder, "run");
			start.EnvironmentVariables["NETPOLLS_WEB_ROOT"] = webRoot;
			process = Process.Start(start);
			WaitForPort(SqlPort);
			WaitForPort(HttpPort);

			AppDomain.CurrentDomain.SetData(".appPath", folder + "/");
			AppDomain.CurrentDomain.SetData(".appVPath", "/");
			AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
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
		public static void EnterRequest()
		{
			HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
		}

		static string FindRoot()
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(folder, "stubs"))) folder = Path.GetDirectoryName(folder.TrimEnd('/'));
			return folder;
		}

		public void Dispose()
		{
			// The start script stops its three servers on TERM.
			Process.Start("kill", "-TERM " + process.Id).WaitForExit();
			process.WaitForExit();
			Directory.Delete(folder, true);
		}
	}

	[CollectionDefinition("program")]
	public class ProgramCollection : ICollectionFixture<ProgramFixture>
	{
	}
}
