/*
 * Runs the admin console: a background loop accepts TCP connections and serves each on its own
 * task, where a TelnetClient must log in before RunAsync handles its commands.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd.Tasks;

namespace Veltelio.IndoorPositioning.Telnet
{
	/// <summary>
	/// Opens the admin console: every connection logs in and then runs commands until it quits.
	/// </summary>
	public static class TelnetListener
	{
		public static void Start(IPAddress address, int port)
		{
			var listener = new TcpListener(address, port);
			// Binding happens here, before the accept loop starts, so a port already in use throws
			// to Start's caller.
			listener.Start();
			Logging.Log($"Telnet console listening on {listener.LocalEndpoint}");
			AsyncHelper.RunBackgroundTaskPreserveScope(async () =>
			{
				while (true)
				{
					var tcp = await listener.AcceptTcpClientAsync();
					// Not awaited, so accepting goes on while a session runs.
					_ = Task.Run(() => ServeAsync(tcp));
				}
			});
		}

		private static async Task ServeAsync(TcpClient tcp)
		{
			try
			{
				var client = new TelnetClient(tcp);
				if (await client.Login())
				{
					await client.RunAsync();
				}
			}
			catch (Exception e)
			{
				Logging.Log($"Telnet session {tcp.Client?.RemoteEndPoint} ended: {e.Message}");
				tcp.Dispose();
			}
		}
	}
}
