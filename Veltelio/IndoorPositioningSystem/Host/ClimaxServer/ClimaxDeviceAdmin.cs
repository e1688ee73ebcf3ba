/*
 * Tracks Climax receivers in one locked dictionary keyed by MAC address and moves each one through
 * discovery and configuration. A periodic Configure run rebuilds the entries from project
 * controllers and IPS device lists. If an active entry has no IP, it broadcasts an encoded UDP
 * search. It then posts this server's TCP address to srp.htm for devices not yet TCP-connected,
 * and writes sniffer commands over the TCP stream of devices that have a TCP but no UDP
 * connection. Broadcast answers fill in IP and firmware, and the Report* methods stamp the
 * connection times that gate each step. An entry whose TCP time passes 30 minutes is reset, so the
 * cycle starts again.
 */
using MoreLinq;
using Newtonsoft.Json;
using Polly;
using Polly.Wrap;
using Veltelio.IndoorPositioning;
using Veltelio.IndoorPositioning.Core;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd;
using Veltelio.Utils.CommonStd.Classes;
using Veltelio.Utils.CommonStd.Logging;
using Veltelio.Utils.CommonStd.Tasks;
using Veltelio.Utils.CommonStd.Threading;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static Veltelio.IndoorPositioning.Logging;

namespace Veltelio.IndoorPositioningSystem.Host.ClimaxServer
{
	class ClimaxDeviceAdmin
	{
		/// <summary>
		/// Keys are MACs with colons removed and upper-cased, except those passed as given to
		/// ReportTcpConnectionOk. Entries are never removed, only marked inactive. Every access
		/// takes the read or write lock.
		/// </summary>
		private static readonly SlimLockable<Dictionary<string, ClimaxDeviceItem>> Devices =
			new SpawnLockable<Dictionary<string, ClimaxDeviceItem>>();

		/// <summary>
		/// Used for HTTP Basic auth on every firmware and configuration request sent to a device.
		/// </summary>
		private const string ClimaxPassword = "<CLIMAX_PASSWORD>";
		private const string ClimaxUser = "admin";

		/// <summary>
		/// Kept negative so it can be passed straight to AddMinutes to get the cutoff 30 minutes in
		/// the past.
		/// </summary>
		private const int ReconfigureTimeout = -30; //minutes

		/// <summary>
		/// Sends one encoded search datagram to the configured broadcast address on port 55030,
		/// then listens for answers on the same socket in the background. A 30-second token closes
		/// the socket, which ends the listening.
		/// </summary>
		private static void SendBroadcastMessage()
		{
			var client = new UdpClient();
			var requestData = new IPEndPoint(IPAddress.Parse(Program.Configuration.Settings.ClimaxBroadcastAddress), 55030);
			var climaxMessage = CreateClimaxBroadcastMessage("SEARCH /panel FINDER/1.0\r\n");

			var discoveryCancellation = new CancellationTokenSource(TimeSpan.FromSeconds(30));

			client.Send(climaxMessage, climaxMessage.Length, requestData);
			// Closing the socket is what wakes a blocked ReceiveFrom; checking
			// IsCancellationRequested alone could not interrupt a receive that is already waiting.
			discoveryCancellation.Token.Register(() => client.Close());
			AsyncHelper.RunBackgroundTask(() => ReceiveBroadcastAnswers(client, discoveryCancellation));
		}

		/// <summary>
		/// Both encoder and decoder index this with i % 64, so it must hold at least 64 characters.
		/// </summary>
		private static readonly char[] EncryptKey =
			"CLIMAX_BROADCAST_KEY_PLACEHOLDERCLIMAX_BROADCAST_KEY_PLACEHOLDER".ToCharArray();

		/// <summary>
		/// Loops on blocking receives until the token fires, handing each datagram to
		/// ReceiveMessage. The finally block releases the socket however the loop ends.
		/// </summary>
		private static void ReceiveBroadcastAnswers(UdpClient client, CancellationTokenSource discoveryCancellation)
		{
			var buffer = new byte[4096];
			EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
			try
			{
				while (!discoveryCancellation.IsCancellationRequested)
				{
					try
					{
						// ReceiveFrom overwrites remote with the sender's address, which is later
						// preferred over the IP written inside the message.
						var len = client.Client.ReceiveFrom(buffer, ref remote);

						// Copied out because buffer is reused by the next receive while the
						// background handler may still be reading.
						var message = new byte[len];
						Array.Copy(buffer, message, len);
						string? remoteIp = (remote as IPEndPoint)?.Address.ToString();
						// Handled in the background so parsing and waiting for the write lock do
						// not delay the next datagram.
						AsyncHelper.RunBackgroundTask(async () => await ReceiveMessage(message, remoteIp)); //Run in background

					}
					catch (SocketException)
					{
						// A socket closed by the cancellation callback surfaces here or as
						// ObjectDisposedException; either one ends the listening.
						return;
					}
					catch (ObjectDisposedException)
					{
						return;
					}
					catch (Exception ex)
					{
						// Any other error is logged and the loop keeps receiving.
						Log($"Error reading controller broadcast massage. Error: {ex}");
					}
				}
			}
			finally
			{
				client.Close();
				client.Dispose();
			}
		}

		public static async Task<bool> SendPoEFirmwareUpdate(string ip, string poEFirmwareFileName)
		{
			Log("Sending Firmware to PoE " + ip);
			try
			{
				var filePath = $"Data/firmware/{poEFirmwareFileName}";
				if (!File.Exists(filePath))
				{
					Log("Sending Firmware to PoE " + ip + " failed. No Firmware file " + filePath + " found...");
				}
				var client = new HttpClient();
				client.BaseAddress = new Uri("http://" + ip + "/");
				client.DefaultRequestHeaders.Authorization =
					new System.Net.Http.Headers.AuthenticationHeaderValue(
					"Basic",
					Convert.ToBase64String(Encoding.UTF8.GetBytes(ClimaxUser + ":" + ClimaxPassword)));

				// The boundary text includes the current local time in invariant culture.
				using var content = new MultipartFormDataContent(
					"Upload----" + DateTime.Now.ToString(CultureInfo.InvariantCulture));
				content.Add(new StreamContent(File.OpenRead(filePath)),
					"A",
					poEFirmwareFileName);

				var result = await client.PostAsync("firmware.htm", content);
				if (result.IsSuccessStatusCode)
				{
					Log("Sent Firmware to PoE " + ip);
					return true;
				}
				Log($"Failed sending Firmware to PoE {ip} Message: {result.StatusCode}");
			}
			catch (Exception ex)
			{
				Log("WARNING: Failed sending firmware to " + ip + " message: " + ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Sends the same request as SendPoEFirmwareUpdate; only the log wording differs.
		/// </summary>
		public static async Task<bool> SendPwsrFirmwareUpdate(string ip, string pwsrFirmwareFileName)
		{
			Log("Sending Firmware to PWSR " + ip);
			try
			{
				var filePath = $"Data/firmware/{pwsrFirmwareFileName}";
				if (!File.Exists(filePath))
				{
					Log("Sending Firmware to PWSR " + ip + " failed. No Firmware file " + filePath + " found...");
				}

				var client = new HttpClient();
				client.BaseAddress = new Uri("http://" + ip + "/");
				client.DefaultRequestHeaders.Authorization =
					new System.Net.Http.Headers.AuthenticationHeaderValue(
						"Basic",
						Convert.ToBase64String(Encoding.UTF8.GetBytes(ClimaxUser + ":" + ClimaxPassword)));

				using var content = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(CultureInfo.InvariantCulture));
				content.Add(new StreamContent(File.OpenRead(filePath)),
					"A",
					pwsrFirmwareFileName);

				var result = await client.PostAsync("firmware.htm", content);
				if (result.IsSuccessStatusCode)
				{
					Log("Sent Firmware to PWSR " + ip);
					return true;
				}
				Log($"Failed sending Firmware to PWSR {ip} Message: {result.StatusCode}");
			}
			catch (Exception ex)
			{
				Log("WARNING: Failed sending firmware to " + ip + " message: " + ex.Message);
			}
			return false;
		}

		private static async Task SendSnifferSetting((BufferedNetworkStream? client, string ip, string mac) device)
		{
			// A null stream means no TCP registration with a client has been recorded for this
			// entry.
			if (device.client == null)
			{
				Log($"Could not send sniffer settings to device {device.ip}. Could not find client", IpsLogLevel.Debug);
				return;
			}
			var messageUrl = $"SNIFU:PROG,1111,{device.mac}@{Program.MyIp}:{ClimaxServer.UdpListenPort}\r\n";
			var messageSniff = $"SNIFF:PROG,1111,1\r\n";
			var binaryDataUrl = System.Text.Encoding.ASCII.GetBytes(messageUrl);
			device.client.Write(binaryDataUrl, 0, binaryDataUrl.Length);
			await Task.Delay(200);
			var binaryDataSniff = System.Text.Encoding.ASCII.GetBytes(messageSniff);
			device.client.Write(binaryDataSniff, 0, binaryDataSniff.Length);
			Log($"Sendt sniffer settings to device {device.ip}", IpsLogLevel.Debug);
		}

		private static async Task<bool> SendPwsrConfig((string ip, string mac) device)
		{
			Log("Sending Config to PWSR " + device.ip, IpsLogLevel.Debug);
			try
			{
				var client = new HttpClient();
				client.BaseAddress = new Uri("http://" + device.ip + "/");
				client.DefaultRequestHeaders.Authorization =
							new System.Net.Http.Headers.AuthenticationHeaderValue(
								"Basic",
								Convert.ToBase64String(Encoding.UTF8.GetBytes(ClimaxUser + ":" + ClimaxPassword)));

				var form = new StringContent(
					$"srp_en=1&srp_url={Program.MyIp}%3A{ClimaxServer.TcpListenPort}&smspwd=PROG&c1=1111&act=Submit"
				);
				var result = await client.PostAsync("srp.htm", form);
				if (result.IsSuccessStatusCode)
				{
					Log("Sent Config to PWSR " + device.ip + " (" + device.mac + ")", IpsLogLevel.Debug);
					return true;
				}
			}
			catch (Exception ex)
			{
				Log("WARNING: Failed sending configuration to " + device.ip + " (" + device.mac + ") message: " + ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Sends the same form body as SendPwsrConfig; only the log wording differs.
		/// </summary>
		private static async Task<bool> SendPoEConfig((string ip, string mac) device)
		{
			Log("Sending Config to PoE " + device.ip, IpsLogLevel.Debug);
			try
			{
				var client = new HttpClient();
				client.BaseAddress = new Uri("http://" + device.ip + "/");
				client.DefaultRequestHeaders.Authorization =
							new System.Net.Http.Headers.AuthenticationHeaderValue(
								"Basic",
								Convert.ToBase64String(Encoding.UTF8.GetBytes(ClimaxUser + ":" + ClimaxPassword)));

				var form = new StringContent(
					$"srp_en=1&srp_url={Program.MyIp}%3A{ClimaxServer.TcpListenPort}&smspwd=PROG&c1=1111&act=Submit"
				);
				var result = await client.PostAsync("srp.htm", form);
				if (result.IsSuccessStatusCode)
				{
					Log("Sent Config to PoE " + device.ip + " (" + device.mac + ")", IpsLogLevel.Debug);
					return true;
				}
			}
			catch (Exception ex)
			{
				Log("WARNING: Failed sending configuration to " + device.ip + " (" + device.mac + ") message: " + ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Selects active PWSR and PoE entries that have an IP and firmware, are TCP-connected and
		/// lack a UDP connection. It then sends each of them the sniffer settings in turn.
		/// </summary>
		private static async Task ConsiderConfiguringUdp()
		{
			if (string.IsNullOrEmpty(Program.MyIp))
			{
				Log($"Can't configure Udp, don't know my own IP yet...", IpsLogLevel.Debug);
				return;
			}

			IEnumerable<(BufferedNetworkStream? client, string ip, string mac)> writeDevices;
			using (Devices.GetReadLock())
			{
				// ToList runs the query while the read lock is held, so the awaited sends below
				// work on a fixed snapshot outside the lock.
				writeDevices = Devices.Value.Where(x => x.Value.Active &&
					!string.IsNullOrEmpty(x.Value.Ip) && (x.Value.ClimaxModel == ClimaxDeviceItem.ClimaxType.Pwsr ||
														   x.Value.ClimaxModel == ClimaxDeviceItem.ClimaxType.PoE) &&
					!string.IsNullOrEmpty(x.Value.FirmwareVersion) && x.Value.TcpConnectedUtc != null &&
					x.Value.UdpConnectedUtc == null)
					.Select(x => (x.Value.TcpClient, x.Value.Ip!, x.Key)).ToList();
			}
			foreach (var x in writeDevices)
			{
				await SendSnifferSetting(x);
			}
		}

		/// <summary>
		/// Waits 20 seconds, pokes Configure once, then sets its AutoPoke interval to two minutes.
		/// </summary>
		public static void ScheduleConfiguring()
		{
			AsyncHelper.RunBackgroundTask(async () =>
			{
				await Task.Delay(TimeSpan.FromSeconds(20));
				Configure.Poke();
				Configure.AutoPoke = TimeSpan.FromMinutes(2);
			});
		}

		/// <summary>
		/// Configures PWSR entries first, then PoE entries. Each entry must be active, have an IP
		/// and firmware from a broadcast answer, and have no TCP connection yet. Each list is
		/// snapshotted under its own read lock, because a failed configure takes the write lock.
		/// </summary>
		private static async Task ConsiderConfiguringTcp()
		{
			if (string.IsNullOrEmpty(Program.MyIp))
			{
				Log($"Can't configure Climax, don't know my own IP yet...", IpsLogLevel.Debug);
				return;
			}

			List<(string ip, string mac)> pwsrDevices;
			using (Devices.GetReadLock())
			{
				pwsrDevices = Devices.Value.Where(x => x.Value.Active && !string.IsNullOrEmpty(x.Value.Ip) &&
					x.Value.ClimaxModel == ClimaxDeviceItem.ClimaxType.Pwsr &&
					!string.IsNullOrEmpty(x.Value.FirmwareVersion) && x.Value.TcpConnectedUtc == null)
					.Select(x => (x.Value.Ip!, x.Key)).ToList();
			}
			foreach (var x in pwsrDevices)
			{
				await ConfigurePwsrDevice(x);
			}

			List<(string ip, string mac)> poeDevices;
			using (Devices.GetReadLock())
			{
				poeDevices = Devices.Value.Where(x => x.Value.Active && !string.IsNullOrEmpty(x.Value.Ip) &&
					x.Value.ClimaxModel == ClimaxDeviceItem.ClimaxType.PoE && !string.IsNullOrEmpty(x.Value.FirmwareVersion)
					&& x.Value.TcpConnectedUtc == null)
					.Select(x => (x.Value.Ip!, x.Key)).ToList();
			}
			foreach (var x in poeDevices)
			{
				await ConfigurePoEDevice(x);
			}
		}

		/// <summary>
		/// After a failed post, clears firmware and IP on every entry with that IP. The next run
		/// then leaves it out of the configure lists, and ConsiderSendingBroadcastMessage
		/// broadcasts to find it again.
		/// </summary>
		private static async Task ConfigurePoEDevice((string ip, string mac) device)
		{
			if (!await SendPoEConfig(device))
			{
				using (Devices.GetWriteLock())
				{
					Devices.Value.Where(x => x.Value.Ip == device.ip).ForEach(x =>
					{
						x.Value.FirmwareVersion = null;
						x.Value.Ip = null;
					});
				}
			}
		}

		/// <summary>
		/// Uses the same failure handling as ConfigurePoEDevice, applied after the PWSR post.
		/// </summary>
		private static async Task ConfigurePwsrDevice((string ip, string mac) device)
		{
			if (!await SendPwsrConfig(device))
			{
				using (Devices.GetWriteLock())
				{
					Devices.Value.Where(x => x.Value.Ip == device.ip).ForEach(x =>
					{
						x.Value.FirmwareVersion = null;
						x.Value.Ip = null;
					});
				}
			}
		}

		/// <summary>
		/// Configures one device by MAC according to its model, then sends the sniffer settings.
		/// Failures are logged, not thrown.
		/// </summary>
		public static async Task ReconfigureDevice(string mac)
		{
			try
			{
				if (string.IsNullOrEmpty(Program.MyIp))
				{
					Log($"Can't configure Climax, don't know my own IP yet...");
					return;
				}

				// GetDeviceInfo gives a clone, or null for an unknown or inactive MAC. A failed
				// configure clears Ip in the dictionary, but not in this value.
				var deviceInfo = GetDeviceInfo(mac);
				if (deviceInfo.ClimaxModel == ClimaxDeviceItem.ClimaxType.PoE)
				{
					await ConfigurePoEDevice((deviceInfo.Ip!, mac));
				}
				if (deviceInfo.ClimaxModel == ClimaxDeviceItem.ClimaxType.Pwsr)
				{
					await ConfigurePwsrDevice((deviceInfo.Ip!, mac));
				}
				// The receiver registers again after srp.htm: the settings go over the link it holds now.
				await SendSnifferSetting((GetDeviceInfo(mac)?.TcpClient, deviceInfo.Ip!, mac));
			}
			catch (Exception ex)
			{
				LogError($"Reconfigure device failed! Device {mac} Error: {ex.Message}");
			}
		}

		/// <summary>
		/// Each run refreshes the dictionary and stops there when no PWSR or PoE source has
		/// entries. Otherwise it broadcasts if needed, configures TCP and then UDP. Broadcast
		/// answers arrive in the background, so a newly found device may only be configured on a
		/// later run.
		/// </summary>
		private static readonly DoubleAsyncTask Configure = new DoubleAsyncTask(async () =>
		{
			try
			{
				if (UpdateDevicesDictionary())
				{
					ConsiderSendingBroadcastMessage();
					await ConsiderConfiguringTcp();
					await ConsiderConfiguringUdp();
				}
			}
			catch (Exception ex)
			{
				// Any exception in a run is logged here rather than thrown.
				Logger.Exception(ex, $"Error configuring Climax devices: {ex.Message}");
			}
		});

		/// <summary>
		/// Broadcasts only when some active entry has no IP, which is the case after startup, a
		/// reset or a failed configure.
		/// </summary>
		private static void ConsiderSendingBroadcastMessage()
		{
			bool discover = false;
			using (Devices.GetReadLock())
			{
				discover = Devices.Value.Any(d => d.Value.Active && string.IsNullOrEmpty(d.Value.Ip));
			}
			if (discover)
			{
				SendBroadcastMessage();
			}
		}

		/// <summary>
		/// Stores firmware and IP from a broadcast answer, preferring the sender's address. An
		/// unknown MAC is added as NotImportant, and UpdateDevicesDictionary later sets its model
		/// and Active flag if the MAC is registered.
		/// </summary>
		private static async Task ReceiveMessage(byte[] message, string? remoteIp)
		{
			await Task.CompletedTask;
			var (ip, mac, fw) = GetClimaxBroadcastMessage(message);
			using (Devices.GetWriteLock())
			{
				if (Devices.Value.TryGetValue(mac, out var device))
				{
					device.FirmwareVersion = fw;
					device.Ip = remoteIp ?? ip;
				}
				else
				{
					Devices.Value.Add(mac,
						new ClimaxDeviceItem
						{
							FirmwareVersion = fw,
							Ip = remoteIp ?? ip,
							ClimaxModel = ClimaxDeviceItem.ClimaxType.NotImportant,
						});
				}
			}
		}

		/// <summary>
		/// Merges PWSR controllers, PWSR devices and PoE receivers into the dictionary. MACs are
		/// normalized so "aa:bb:cc:dd:ee:ff" becomes "AABBCCDDEEFF", matching broadcast keys. It
		/// returns false, with the dictionary untouched, if any source is null or all three are
		/// empty.
		/// </summary>
		private static bool UpdateDevicesDictionary()
		{
			var pwsrControllers = ProjectData.Global.Project.Controllers?
				.Where(x => x.Model == ControllerModel.CloudviewPwsr)
				.Select(x => (x.ControllerId, ClimaxDeviceItem.ClimaxType.Pwsr, macId: x.MacAddress.Replace(":", "").ToUpper(), isController: true)).ToList();
			var pwsrDevices = Program.Ips.PwsrDevices?.Values
				.Where(x => x.Tech == DeviceTech.FloorControl && x.Type == Veltelio.UnityWebService.VeltelioTouchClient.DeviceType.UnclassifiedPwsrDevice)
				.Select(x => (x.UnityDeviceId, ClimaxDeviceItem.ClimaxType.Pwsr, macId: x.Id.Replace(":", "").ToUpper(), isController: false)).ToList();
			var poeDevices = Program.Ips.ReceiverDevices?.Values
				.Where(x => x.Tech == DeviceTech.FloorControl && x.Type == Veltelio.UnityWebService.VeltelioTouchClient.DeviceType.UnclassifiedPoEDevice)
				.Select(x => (x.UnityDeviceId, ClimaxDeviceItem.ClimaxType.PoE, macId: x.Id.Replace(":", "").ToUpper(), isController: false)).ToList();
			if (pwsrControllers == null || poeDevices == null || pwsrDevices == null)
			{
				return false;
			}

			if (!pwsrControllers.Any() && !poeDevices.Any() && !pwsrDevices.Any())
			{
				return false;
			}

			var devices = new List<(Guid unityId, ClimaxDeviceItem.ClimaxType type, string macId, bool isController)>();
			devices.AddRange(pwsrControllers);
			devices.AddRange(pwsrDevices);
			devices.AddRange(poeDevices);

			using (Devices.GetWriteLock())
			{
				//Clear Device IP if outside 30 minutes threshold
				Devices.Value.Where(x => x.Value.Active && x.Value.TcpConnectedUtc < ServerTime.UtcNow.AddMinutes(ReconfigureTimeout))
					.ForEach(x =>
					{
						// A null TcpConnectedUtc compares false, so only connected entries expire.
						// A time of 12:00 checked at 12:31 falls before the 12:01 cutoff and is
						// reset.
						x.Value.Ip = null; x.Value.TcpConnectedUtc = null;
						x.Value.UdpConnectedUtc = null; x.Value.FirmwareVersion = null;
					});

				//Set all devices that's no longer registered inactive
				Devices.Value.Where(d => devices.All(p => p.macId != d.Key)).ForEach(x => x.Value.Active = false);

				// Re-activates listed MACs and sets their id, model and controller flag. A MAC
				// found in several sources keeps the values of the last one: controllers, then
				// PWSR devices, then PoE.
				foreach (var device in devices)
				{
					if (Devices.Value.TryGetValue(device.macId, out var value))
					{
						value.Id = device.unityId;
						value.ClimaxModel = device.type;
						value.Active = true;
						value.IsController = device.isController;
					}
					else
					{
						Devices.Value.Add(device.macId, new ClimaxDeviceItem
						{
							Id = device.unityId,
							ClimaxModel = device.type,
							Active = true,
							IsController = device.isController
						});
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Decodes with the same byte transform and splits the text on CRLF. It reads the IP, MAC,
		/// HWVer and SWVer lines, and fw joins the two versions with a space. Two lines with the
		/// same prefix make SingleOrDefault throw. A missing MAC line gives a null key, which the
		/// dictionary lookup in ReceiveMessage rejects with an exception.
		/// </summary>
		private static (string ip, string mac, string fw) GetClimaxBroadcastMessage(IReadOnlyList<byte> message)
		{
			var binaryData = new byte[message.Count];
			for (int i = 0; i < message.Count; i++)
			{
				// ~ widens the byte to int, and the cast keeps only the low 8 bits. The transform
				// is its own inverse, because ~(~a ^ k) ^ k equals a.
				binaryData[i] = (byte)(~message[i] ^ EncryptKey[i % 64]);
			}
			var climaxMessage = System.Text.Encoding.UTF8.GetString(binaryData);
			var messageParts = climaxMessage.Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
			string? ip = messageParts.SingleOrDefault(x => x.StartsWith("IP: "))?.Replace("IP: ", "").Trim();
			string? mac = messageParts.SingleOrDefault(x => x.StartsWith("MAC: "))?
				.Replace("MAC: ", "").Trim().Replace(":", "").ToUpper();
			var hwv = messageParts.SingleOrDefault(x => x.StartsWith("HWVer: "))?.Replace("HWVer: ", "").Trim();
			var swv = messageParts.SingleOrDefault(x => x.StartsWith("SWVer: "))?.Replace("SWVer: ", "").Trim();
			var fw = hwv + " " + swv;
			return (ip!, mac!, fw);
		}

		/// <summary>
		/// Encodes with the byte transform that GetClimaxBroadcastMessage reverses.
		/// </summary>
		private static byte[] CreateClimaxBroadcastMessage(string message)
		{
			var messageBytes = System.Text.Encoding.UTF8.GetBytes(message);
			var binaryData = new byte[messageBytes.Length];
			for (int i = 0; i < messageBytes.Length; i++)
			{
				binaryData[i] = (byte)(~messageBytes[i] ^ EncryptKey[i % 64]);
			}
			return binaryData;
		}


		/// <summary>
		/// Returns a clone for an active entry, and null for an unknown or inactive MAC.
		/// </summary>
		public static ClimaxDeviceItem? GetDeviceInfo(string mac)
		{
			using (Devices.GetReadLock())
			{
				if (Devices.Value.TryGetValue(mac, out var item))
				{
					return item.Active ? item.Clone() : null;
				}
				return null;
			}
		}

		/// <summary>
		/// Several entries can share an IP after stale data. Sorting Active descending puts true
		/// first, so an active entry wins, with an inactive one as fallback.
		/// </summary>
		public static string? GetMacByIp(string ip)
		{
			using (Devices.GetReadLock())
			{
				return Devices.Value.Where(x => x.Value.Ip == ip).OrderByDescending(x => x.Value.Active).Select(x => x.Key)
					.FirstOrDefault();
			}
		}

		/// <summary>
		/// The list is built fully under the read lock before it is returned.
		/// </summary>
		public static List<(string mac, ClimaxDeviceItem device)> GetAllActiveDevices()
		{
			using (Devices.GetReadLock())
			{
				return Devices.Value.Where(x => x.Value.Active)
					.Select(x => (x.Key, x.Value.Clone())).ToList();
			}
		}

		/// <summary>
		/// Unlike GetAllActiveDevices, this includes inactive entries and those added only from
		/// broadcasts or TCP reports.
		/// </summary>
		public static List<(string mac, ClimaxDeviceItem device)> GetAllPotentialDevices()
		{
			using (Devices.GetReadLock())
			{
				return Devices.Value.Select(x => (x.Key, x.Value.Clone())).ToList();
			}
		}

		/// <summary>
		/// Records IP, time and stream. This satisfies the UDP step's TCP check and restarts the
		/// 30-minute expiry. An unknown MAC is added with no model, so configuration skips it until
		/// UpdateDevicesDictionary sets one.
		/// </summary>
		public static void ReportTcpConnectionOk(string mac, string ip, BufferedNetworkStream client)
		{
			using (Devices.GetWriteLock())
			{
				if (Devices.Value.TryGetValue(mac, out var device))
				{
					device.Ip = ip;
					device.TcpConnectedUtc = ServerTime.UtcNow;
					device.TcpClient = client;
				}
				else
				{
					Devices.Value.Add(mac, new ClimaxDeviceItem
					{
						Ip = ip,
						TcpConnectedUtc = ServerTime.UtcNow,
						TcpClient = client,
					});
				}
			}
		}

		/// <summary>
		/// Matches by IP and prefers an active entry; if nothing matches, nothing changes. A set
		/// UdpConnectedUtc stops further sniffer commands until the 30-minute reset clears it.
		/// </summary>
		public static void ReportUdpConnectionOk(string ip)
		{
			using (Devices.GetWriteLock())
			{
				var device = Devices.Value.Where(x => x.Value.Ip == ip).OrderByDescending(x => x.Value.Active).Select(x => x.Value).FirstOrDefault();
				if (device != null)
				{
					device.UdpConnectedUtc = ServerTime.UtcNow;
				}
			}
		}
	}
}
