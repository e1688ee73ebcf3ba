/*
 * Runs one interactive text session over an accepted TCP connection. It prints a banner, allows up
 * to three password prompts, then loops reading command lines and dispatching on the first word.
 * Most commands query or act on global services reached through Program (positioning state, the
 * Program.BelretorClient backend, the door manager, and the controller and traffic-server clients)
 * and write the results back through the Negotiator wrapper. FOREST joins network nodes with
 * device or beacon records in NetworkNodeFull wrappers and draws them as a box-character tree.
 * FOLLOW registers a streaming subscription that holds only a weak reference to the connection;
 * the instance keeps its cancellation source so the next FOLLOW can end it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Veltelio.IndoorPositioning.Core;
using Veltelio.IndoorPositioning.DoorControl;
using Veltelio.IndoorPositioning.BelretorClient;
using Veltelio.IndoorPositioningSystem.Host;
using Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
using Veltelio.IndoorPositioningSystem.Host.SmuxClient;
using Veltelio.SmuxClient.Contracts;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.Classes;
using Veltelio.Utils.CommonStd.ClrExtensions;
using Veltelio.Utils.CommonStd.OperationContext;
using Veltelio.Utils.StringValidation;

namespace Veltelio.IndoorPositioning.Telnet
{
	public class TelnetClient
	{
		/// <summary>
		/// Every read and write of the session goes through this wrapper. It is disposed on
		/// QUIT/EXIT/BYE, on any failed Login, and when a read yields null.
		/// </summary>
		readonly Negotiator _client;
		/// <summary>
		/// Holds the token source of the active FOLLOW subscription, or null when none is active.
		/// Each FOLLOW command cancels and disposes it before doing anything else, so at most one
		/// stream per session is left running.
		/// </summary>
		internal CancellationTokenSource FollowCancellation;

		/// <summary>
		/// The set uses a case-insensitive comparer, so IDs that differ only in letter case count
		/// as one entry.
		/// </summary>
		internal HashSet<string> BeaconSubscriptions = new(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Wraps the raw TcpClient and immediately writes the assembly version and a randomly
		/// chosen welcome line, before any password is asked for.
		/// </summary>
		public TelnetClient(TcpClient client)
		{
			_client = new Negotiator(client);
			_client.WriteLine(
				$"\nVeltelio Indoor Positioning {Assembly.GetExecutingAssembly().GetName().Version}");
			// Random.Next(Length) returns an index in [0, Length), so any entry of the array can
			// be picked and the index never goes out of range.
			_client.WriteLine("\"" + Funnies.Welcomes[new Random().Next(Funnies.Welcomes.Length)] + "\"");
		}

		/// <summary>
		/// Pairs one node of the network topology with its backend record: a beacon record for
		/// Beacon nodes, or a device record for Gateway and Device nodes. Which record is filled
		/// depends on the constructor used, and the other stays null. Gateways also cache their
		/// lock state here.
		/// </summary>
		private class NetworkNodeFull
		{
			/// <summary>
			/// Caches the gateway's last lock answer with a one-minute timeout. The byte? is boxed
			/// so that a null lock from the backend is still stored as a non-null value and counts
			/// as cached, while a null Value means nothing is cached and a new query is due.
			/// </summary>
			readonly TimedVariable<Boxed<byte?>> _lockState = new(null, timeOut: TimeSpan.FromMinutes(1));

			/// <summary>
			/// Used only for Beacon nodes; any other node type throws. The beacon record may be
			/// null when the backend returned no match, and the report line then prints empty
			/// fields.
			/// </summary>
			public NetworkNodeFull(NetworkNode node, BelretorBeacon beacon)
			{
				NetworkNode = node;
				if (node.Type != NodeType.Beacon)
				{
					throw new Exception(
						$"NetworkNode of wrong type {node.Type} BeaconId: {beacon.Id}");
				}

				Beacon = beacon;
			}

			/// <summary>
			/// Gateway and Device nodes both keep their record in Device; any other type throws.
			/// Beacons must use the other constructor.
			/// </summary>
			public NetworkNodeFull(NetworkNode node, Device device)
			{
				NetworkNode = node;
				switch (node.Type)
				{
					case NodeType.Gateway:
						Device = device;
						break;
					case NodeType.Device:
						Device = device;
						break;
					default:
						throw new Exception(
							$"NetworkNode of wrong type {node.Type} DeviceId: {device.Id}");
				}
			}


			/// <summary>
			/// Builds one report line for the node, with fields chosen by node type. First-seen
			/// time, display name and signal strength come from the live Program.Ips.AllBeacons map
			/// instead of the backend record. The lock text, which is empty unless requested, goes
			/// right after Mode.
			/// </summary>
			public async Task<string> GetReportString(List<NetworkNodeFull> forest, bool printLockStatus)
			{
				switch (NetworkNode.Type)
				{
					case NodeType.Gateway:
						// Gateways are also looked up in AllBeacons by node ID; that entry
						// supplies the Uptime and Name fields.
						var gateway = Program.Ips.AllBeacons.GetValueOrDefault(NetworkNode.Id);
						return
							$"{NetworkNode.Type} Id: {NetworkNode.Id} Mode: {Device?.Mode}{await GetLockState(forest, this, printLockStatus)} Model: {Device?.GetDeviceType()} Bat: {Device?.BatteryLevel,3}% FW: {Device?.FirmwareVersion} HW: {Device?.HardwareVersion} Seen: {Device?.LastActive} Uptime: {gateway?.FirstSeen} Name: {gateway?.Name}";
					case NodeType.Beacon:
						var beacon = Program.Ips.AllBeacons.GetValueOrDefault(NetworkNode.Id);
						return
							$"{NetworkNode.Type} Id: {NetworkNode.Id} Mode: {Beacon?.Mode}{await GetLockState(forest, this, printLockStatus)} Scan: {Beacon?.ScanWindow,3} Bat: {Beacon?.BatteryLevel,3}% FW: {Beacon?.FirmwareVersion} HW: {Beacon?.HardwareVersion} Seen: {Beacon?.LastActive} Uptime: {beacon?.FirstSeen} Name: {beacon?.Name} Signal: {beacon?.NetworkSignalStrength}";
					case NodeType.Device:
						// Name lookup falls back in order: tracker name, then beacon name, then an
						// empty string, so the Name field is never the text "null".
						var deviceName =
							(Program.Ips.Trackers.TryGetValue(NetworkNode.Id, out var tracker) ? tracker.Name : null) ??
							Program.Ips.AllBeacons.GetValueOrDefault(NetworkNode.Id)?.Name ?? string.Empty;
						return
							$"{NetworkNode.Type} Id: {NetworkNode.Id} Mode: {Device?.Mode}{await GetLockState(forest, this, printLockStatus)} Model: {Device?.GetDeviceType()} Bat: {Device?.BatteryLevel,3}% FW: {Device?.FirmwareVersion} HW: {Device?.HardwareVersion} Seen: {Device?.LastActive} Name: {deviceName}";

					default:
						// Any NodeType added later without a case here throws, and FOREST's catch
						// reports the message.
						throw new ArgumentOutOfRangeException();
				}
			}

			/// <summary>
			/// Only gateways carry a lock value. Every other node climbs ParentNodeId one level per
			/// recursive call until it reaches a gateway. For example, a device under a beacon
			/// under a gateway resolves device → beacon → gateway, and then reads the gateway's
			/// cache or queries the backend once. If no parent is found, the method returns null,
			/// which interpolates as nothing.
			/// </summary>
			private static async Task<string> GetLockState(List<NetworkNodeFull> forest, NetworkNodeFull node, bool printLockStatus)
			{
				if (!printLockStatus)
				{
					// An empty string makes the interpolated report line unchanged when lock
					// output is off.
					return "";
				}

				if (node.NetworkNode.Type == NodeType.Gateway)
				{
					var lockState = node._lockState.Value;
					if (lockState != null)
					{
						return $" Lock: {lockState.Value}";
					}
					// Reached only when the one-minute cache is empty. The backend answer is
					// stored even when the response is null, so repeated tree prints within the
					// minute skip the call.
					var response = await Program.BelretorClient.GetLock("Telnet get lock for forest", node.NetworkNode.Id);
					node._lockState.Value = new Boxed<byte?>(response?.Lock);
					return $" Lock: {response?.Lock}";
				}

				// SingleOrDefault throws if two nodes share the parent's ID. The parent != node
				// check stops the recursion when a node names itself as its parent.
				var parent = forest.SingleOrDefault(n => n.NetworkNode.Id == node.NetworkNode.ParentNodeId);

				if (parent != null && parent != node)
				{
					return await GetLockState(forest, parent, printLockStatus);
				}

				return null;
			}

			public NetworkNode NetworkNode { get; }
			BelretorBeacon Beacon { get; }
			Device Device { get; }
		}

		/// <summary>
		/// Reports the backend link state and a combined controller state. The controller counts as
		/// healthy when either the controller client or the traffic server client returns a current
		/// connection. Both tasks are awaited synchronously through Result, so this call blocks
		/// until both finish.
		/// </summary>
		void ReportHealth()
		{
			string belreTorStatus =
				Program.BelretorClient.IsHealthy ? "healthy" : "unhealthy";

			string controllerStatus = "unhealthy";
			Task<ConnectedResponse> cToken = Program.ControllerClient != null ? Program.ControllerClient.GetCurrentConnection() : null;
			Task<ConnectedResponse> tsToken = Program.TrafficServerClient != null ? Program.TrafficServerClient.GetCurrentConnection() : null;

			if (cToken?.Result != null || tsToken?.Result != null)
			{
				controllerStatus = "healthy";
			}

			_client.WriteLine(
				"");
			_client.WriteLine(
				"BelreTor:" + belreTorStatus + " Controller:" +
				controllerStatus);
			// A default LastDeath means the link has not been recorded as lost, so the timestamp
			// line is written only after a loss.
			if (Program.BelretorClient.LastDeath != default)
			{
				_client.WriteLine($"BelreTor link lost at {Program.BelretorClient.LastDeath:yyyy-MM-dd HH:mm:ss.fff}");
			}
		}

		/// <summary>
		/// Draws the forest with gateways as roots. Before each root is printed, a recursive pass
		/// records the deepest level reached. That depth fixes how far each prefix is padded with
		/// '─', so the report text lines up in one column.
		/// </summary>
		async Task PrintNetworkTreeAsync(List<NetworkNodeFull> forest, bool printLockStatus)
		{
			_client.WriteLine("\n ┌─ROOT");
			var maxLevel = 0;
			// Walks the subtree only to raise maxLevel. forest.Single throws if a child ID is
			// missing from the forest or appears twice, and FOREST's catch prints that error.
			void SetMaxLevelAndPopulateNetworkNodes(NetworkNodeFull n, int level)
			{
				maxLevel = Math.Max(maxLevel, level);
				foreach (var child in n.NetworkNode.ChildNodes)
				{
					SetMaxLevelAndPopulateNetworkNodes(forest.Single(x => x.NetworkNode.Id == child), level + 1);
				}
			}

			// maxLevel is not reset between roots, so each root is padded to the deepest level
			// seen so far, including levels from earlier roots.
			foreach (var root in forest.Where(x => x.NetworkNode.Type == NodeType.Gateway))
			{
				SetMaxLevelAndPopulateNetworkNodes(root, level: 1);
				await PrintNode(root, " ", lastChild: false);
			}

			// Builds the prefix from the parent's prefix plus a branch glyph ('└' for the last
			// child, '├' otherwise), adds '┬' when the node has children, then pads with '─' to
			// maxLevel+1 characters. With maxLevel 3, a root with children gives " ├┬" padded to "
			// ├┬─". Its last child gives " │└" padded to " │└─".
			async Task PrintNode(NetworkNodeFull n, string parentLine, bool lastChild)
			{
				var line = parentLine;
				line += lastChild ? '└' : '├';
				if (n.NetworkNode.ChildNodes.Any())
				{
					line += "┬";
				}

				_client.WriteLine(line.PadRight(maxLevel + 1, '─') + await n.GetReportString(forest, printLockStatus));
				for (var i = 0; i < n.NetworkNode.ChildNodes.Length; i++)
				{
					// A blank under a last child stops the vertical bar from running past the end
					// of that branch; otherwise '│' continues the parent's line down to later
					// siblings.
					var padding = lastChild ? " " : "│";
					var isLast = i == n.NetworkNode.ChildNodes.Length - 1;

					await PrintNode(forest.Single(x => x.NetworkNode.Id == n.NetworkNode.ChildNodes[i]), parentLine + padding, isLast);
				}
			}
			_client.WriteLine(null);
		}

		/// <summary>
		/// Gives up to three password attempts, each with its own 30-second limit, and returns true
		/// only on a match with the configured non-blank password. Every path that returns false
		/// disposes the connection first, so the caller must not use the session afterwards.
		/// </summary>
		public async Task<bool> Login()
		{
			try
			{
				for (var i = 0; i < 3; i++)
				{
					// The denial message comes before the second and third prompts only, so a
					// wrong password is reported when the next prompt appears.
					if (i > 0)
					{
						_client.WriteLine("\nACCESS DENIED!");
					}

					// A fresh 30-second token is made for each attempt. When the user runs out of
					// time, the read ends in the OperationCanceledException handled below.
					var password = await _client.ReadLine(new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token, "\nPassword: ", password: true);

					// This fixed word prints the health report and then leaves the loop, which
					// ends in the goodbye-and-dispose path. It shows health output without
					// granting a login.
					if (password == "watchdog")
					{
						ReportHealth();
						break;
					}

					// Blank input is rejected before the comparison, so an empty configured
					// password can never be matched. For example, a configured "" and an input ""
					// fail on the IsNullOrWhiteSpace check.
					if (!string.IsNullOrWhiteSpace(password) &&
					    password == Program.Configuration.Settings.TelnetPassword)
					{
						return true;
					}
				}

				_client.WriteLine("\nPlease go away.\n\n");
				// The one-second pause leaves time for the message to reach the peer before
				// Dispose closes the socket.
				await Task.Delay(TimeSpan.FromSeconds(1));
				_client.Dispose();
				return false;
			}
			catch (IOException)
			{
				// An I/O failure means the peer is gone, so the connection is disposed without
				// writing anything.
				_client.Dispose();
				return false;
			}
			catch (OperationCanceledException)
			{
				// Reached when a 30-second prompt expires; the user is told, then the connection
				// is closed after the same one-second pause.
				_client.WriteLine("\nToo slow!\n\n");
				await Task.Delay(TimeSpan.FromSeconds(1));
				_client.Dispose();
				return false;
			}
		}


		/// <summary>
		/// Main command loop; it ends only on QUIT/EXIT/BYE or when reading fails. Each line is
		/// trimmed and split on spaces with empty parts dropped. The first word is matched
		/// case-insensitively, args holds the rest, and allArgs rejoins them with single spaces.
		/// For example, "follow  -1,2   band7" gives command "follow", args ["-1,2","band7"] and
		/// allArgs "-1,2 band7".
		/// </summary>
		public async Task RunAsync()
		{
			_client.WriteLine("\nWELCOME");
			_client.WriteLine(Funnies.Malaphors[new Random().Next(Funnies.Malaphors.Length)]);
			_client.WriteLine(null);

			while (true)
			{
				string[] words;
				try
				{
					// No token is passed, so an idle session waits at the prompt with no time
					// limit.
					words = (await _client.ReadLine(CancellationToken.None, "IPS> ", password: false)).Trim()
						.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				}
				catch (NullReferenceException)
				{
					// A null line from ReadLine fails at Trim with this exception. It is treated
					// as a closed connection, and the session is disposed and ended.
					_client.Dispose();
					return;
				}

				// Blank lines just show the prompt again.
				if (words.Length == 0)
				{
					continue;
				}

				// Each command gets a new operation ID in OperationContext, so backend calls made
				// while handling it carry their own ID.
				var opId = Guid.NewGuid();
				OperationContext.OperationId = opId.ToString();
				var command = words[0];
				var args = words.Skip(1).ToList();
				var allArgs = string.Join(" ", args);

				switch (command.ToUpperInvariant())
				{
					case "QUIT":
					case "EXIT":
					case "BYE":
						_client.WriteLine(null);
						_client.WriteLine(Funnies.Farewells[new Random().Next(Funnies.Farewells.Length)]);
						_client.WriteLine("\n");
						await Task.Delay(TimeSpan.FromSeconds(1));
						_client.Dispose();
						return;

					// Lists every public property of the settings object by reflection. Null or
					// empty values print as not set. Names containing PASS, TOKEN or SECRET are
					// masked. Collections, meaning IEnumerable types other than string, print as
					// comma-separated quoted items, and everything else prints as one quoted
					// value.
					case "CONFIG":
						_client.WriteLine(null);
						_client.WriteLine(
							$"Veltelio Indoor Positioning {Assembly.GetExecutingAssembly().GetName().Version}");
						_client.WriteLine("CONFIGURATION:");
						_client.WriteLine("**************");
						_client.WriteLine("");
						foreach (var field in Program.Configuration.Settings.GetType().GetProperties()
							.Select(field => (value: field.GetValue(Program.Configuration.Settings), name: field.Name,
								enumerable: field.PropertyType.GetInterfaces().Contains(typeof(System.Collections.IEnumerable)) && field.PropertyType != typeof(string))))
						{
							// The empty check runs before the masking checks, so an unset password
							// shows as not set rather than as ***. A collection's ToString is
							// seldom empty, so an empty collection usually reaches the list branch
							// and prints with nothing after "=".
							if (string.IsNullOrEmpty(field.value?.ToString()))
							{
								_client.WriteLine(field.name + " IS NOT SETT!");
							}
							else if (field.name.ToUpper().Contains("PASS"))
							{
								_client.WriteLine(field.name + " = ***");
							}
							else if (field.name.ToUpper().Contains("TOKEN"))
							{
								_client.WriteLine(field.name + " = ***");
							}
							else if (field.name.ToUpper().Contains("SECRET"))
							{
								_client.WriteLine(field.name + " = ***");
							}
							else
							{
								// For example, a list property holding a and b prints as Name =
								// "a","b".
								_client.WriteLine(field.enumerable
									? field.name + " = " + string.Join(",", (field.value as System.Collections.IEnumerable).Cast<object>().Select(innerValue => $"\"{innerValue}\""))
									: $"{field.name} = \"{field.value}\"");
							}
						}

						break;
					case "LOG_LEVEL":
						// The argument is matched by substring, and the normal check comes first.
						// "verbose" or "1" select verbose, but any text containing "0" or "NORMAL"
						// selects normal, so "10" also gives normal. Other text only reports the
						// current level. The change lasts only for this process.
						if (allArgs.ToUpper().Contains("NORMAL") || allArgs.ToUpper().Contains("0") || allArgs.ToUpper().Contains("VERBOSE") || allArgs.ToUpper().Contains("1"))
						{
							if (allArgs.ToUpper().Contains("NORMAL") || allArgs.ToUpper().Contains("0"))
							{
								Logging.Level = IpsLogLevel.normal;
							}
							else
							{
								Logging.Level = IpsLogLevel.verbose;
							}
							_client.WriteLine($"Log level is reset to: {Logging.Level}");
						}
						else
						{
							_client.WriteLine($"Log level is currently set to: {Logging.Level}");
						}
						break;
					// Any argument containing GUMP or LOCK adds lock status, which can cost one
					// backend call per gateway. Nodes, devices and beacons are fetched one after
					// another, each with a running elapsed time, and then joined by ID into
					// wrappers. Any failure, including a duplicate ID or a missing child, is
					// caught below and printed.
					case "FOREST":
					case "TREE":
						try
						{
							var printLockStatus = allArgs.ToUpper().Contains("GUMP") || allArgs.ToUpper().Contains("LOCK");

							var sw = new Stopwatch();
							sw.Start();
							var networkNodes = await Program.BelretorClient.GetNetworkNodes("GetNetworkTree (Telnet)");
							_client.WriteLine($"Got GetNetworkNodes after {sw.Elapsed}");
							var devices = await Program.BelretorClient.GetDevices("GetDevices (Telnet)");
							_client.WriteLine($"Got GetDevices after {sw.Elapsed}");
							var beacons = await Program.BelretorClient.GetBeacons("GetBeacons (Telnet)");
							_client.WriteLine($"Got GetBeacons after {sw.Elapsed}");
							var forest = new List<NetworkNodeFull>();
							foreach (var networkNode in networkNodes)
							{
								switch (networkNode.Type)
								{
									case NodeType.Gateway:
										// SingleOrDefault leaves the record null when the backend
										// has no device with this ID, and throws when it has more
										// than one.
										forest.Add(new NetworkNodeFull(networkNode, device: devices.SingleOrDefault(x => x.Id == networkNode.Id)));
										break;
									case NodeType.Beacon:
										forest.Add(new NetworkNodeFull(networkNode, beacon: beacons.SingleOrDefault(x => x.Id == networkNode.Id)));
										break;
									case NodeType.Device:
										forest.Add(new NetworkNodeFull(networkNode, device: devices.SingleOrDefault(x => x.Id == networkNode.Id)));
										break;
									default:
										// A node type with no case here aborts the whole tree
										// print through the catch below.
										throw new ArgumentOutOfRangeException();
								}
							}

							await PrintNetworkTreeAsync(forest, printLockStatus);
						}
						catch (Exception e)
						{
							_client.WriteLine("Something went wrong. Probably this:");
							// Prints the whole chain of inner exceptions, from the outer message
							// inward.
							while (e != null)
							{
								_client.WriteLine(e.Message);
								e = e.InnerException;
							}
						}

						break;
					case "HEALTH":
						ReportHealth();
						break;

					// Asks every beacon attached directly to a gateway to disconnect; beacons
					// deeper in the tree are left alone. DisconnectDevice catches its own errors,
					// so one failing beacon does not stop the rest.
					case "LUMBERJACK":
					case "DESTROYFOREST":
						try
						{
							var networkNodes = await Program.BelretorClient.GetNetworkNodes("GetNetworkTree (Telnet)");
							var beaconNodes = networkNodes.Where(node => { return node.Type == NodeType.Beacon; });
							foreach (var t in beaconNodes)
							{
								// A beacon whose ParentNodeId matches no node is reported and
								// skipped instead of being disconnected.
								var parent = networkNodes.FirstOrDefault(p => t.ParentNodeId == p.Id);
								if (parent == null)
								{
									_client.WriteLine($"WARNING: Node {t.Id}'s parent is missing in the tree");
									continue;
								}

								if (parent.Type == NodeType.Gateway)
								{
									await DisconnectDevice(t.Id.ToString());
								}
							}
						}
						catch (Exception err)
						{
							_client.WriteLine($"ERROR: {err.Message}");
						}

						break;


					// The whole argument string is used as the beacon ID. The door manager's local
					// view is printed first, then the entries the backend holds, and a null result
					// means the backend timed out or could not be reached.
					case "RELAY_ENTRIES":
					case "RELAY_GET_LIST_ENTRIES":
						_client.WriteLine(null);
						_client.WriteLine(Program.DoorMan.ReportCurrentState(allArgs));
						_client.WriteLine($"GetRelayEntries from belretor for: '{allArgs}'");
						var entries = await Program.BelretorClient.GetRelayEntries(allArgs, "Telnet");
						if (entries == null)
						{
							_client.WriteLine("Timeout from or could not reach Belretor...");
						}
						else
						{
							_client.WriteLine("-----BEGIN RELAY ENTRIES -----");
							foreach (var entry in entries)
							{
								// Actions are shown through GetRelayStateName, and delays are cast
								// to int, which drops the fraction (2.9 s shows as 2).
								_client.WriteLine(
									$"BeaconId: {entry.RelayId} " +
									$"RelayEntryIdentifier: {Utils.UlongToMac(entry.RelayEntryIdentifier)} " +
									$"{DoorMan.PrintRelayEntry(entry.RelayEntryIdentifier, entry.Type)} " +
									$"RelayEntryType: {entry.Type} " +
									$"SignalRadius: {entry.SignalRadius} " +
									$"Priority: {entry.Priority} " +
									$"OnEnterRadiusAction: {GetRelayStateName(entry.OnEnterRadiusAction)} " +
									$"OnEnterRadiusDelay.TotalSeconds: {(int)entry.OnEnterRadiusDelay.TotalSeconds} " +
									$"OnLeaveRadiusAction: {GetRelayStateName(entry.OnLeaveRadiusAction)} " +
									$"OnLeaveRadiusDelay.TotalSeconds: {(int)entry.OnLeaveRadiusDelay.TotalSeconds}");
							}

							_client.WriteLine("-----END RELAY ENTRIES-----");
						}

						break;

					// Needs exactly two arguments. byte.Parse throws for non-numbers or values
					// outside 0–255 (for example "300"), and the catch reports it. Success is
					// claimed only when the value the backend reports back equals the requested
					// one.
					case "SET_BEACON_WINDOW":
					{
						if (!SanityCheckParams(expectedCount: 2))
						{
							break;
						}

						var deviceId = args[0];
						try
						{
							var windowSize = byte.Parse(args[1]);
							var windowWasSet = await Program.BelretorClient.SetBeaconScanWindow(deviceId, windowSize, "Telnet", true);
							_client.WriteLine(
								windowWasSet == windowSize
									? $"Window was set to {windowSize}"
									: $"Failed SetBeaconScanWindow on device: {deviceId} windowSize: {args[1]}, Error: Unknown");
						}
						catch (Exception e)
						{
							_client.WriteLine($"Failed SetBeaconScanWindow on device: {deviceId} windowSize: {args[1]}, Error: {e.Message}");
						}

						break;
					}
					// Any second argument containing "ex" in any case selects External; everything
					// else, such as "int" or a typo, selects Internal.
					case "SET_BEACON_ANTENNA":
					{
						if (!SanityCheckParams(expectedCount: 2))
						{
							break;
						}

						var deviceId = args[0];
						var antennaArg = args[1];
						var targetAntenna = AntennaType.Internal;
						if (antennaArg.Contains("ex", StringComparison.InvariantCultureIgnoreCase))
						{
							targetAntenna = AntennaType.External;
						}

						// With throwErrors false, a failure comes back as null instead of an
						// exception, and the details go only to the process log.
						var selectedAntenna = await Program.BelretorClient.SelectAntenna(deviceId, targetAntenna, "Telnet", throwErrors: false);
						if (selectedAntenna == null)
						{
							_client.WriteLine(
								$"Failed SelectAntenna on device: {deviceId} antenna: {args[1]}, Error: see IPS console log");
						}
						else
						{

							_client.WriteLine(
								$"Antenna was set to {selectedAntenna}");
						}

						break;
					}
					// Needs exactly one argument; a null response is reported as a failure, with
					// details left to the process log.
					case "GET_BEACON_ANTENNA":
					{
						if (!SanityCheckParams(expectedCount: 1))
						{
							break;
						}

						var deviceId = args[0];
						var response = await Program.BelretorClient.GetAntenna("Telnet GetAntenna", deviceId);
						if (response == null)
						{
							_client.WriteLine($"Failed GetAntenna on device: {deviceId}, Error: see IPS console log");
						}
						else
						{
							_client.WriteLine($"Antenna is set to {response.AntennaType}");
						}

						break;
					}

					// Looks up the tracker by exact key only, then sends a status update that sets
					// every one of its button alarm types to Reset.
					case "OFF":
						if (Program.Ips.Trackers.TryGetValue(allArgs, out var mac))
						{
							_client.WriteLine(
								$"[{ServerTime.NorwayNow:HH:mm:ss.fff}] Trying to turn off alarm for {mac.Name}...");
							await mac.UpdateAsync(TrackerFields.Status, null, null, null, null, null,
								mac.ButtonAlarmTypeCodes
									.Select(x => (x, AlarmStateCodes.Reset))
									.ToList());
						}
						else
						{
							_client.WriteLine("ERROR: No such tracker");
						}

						break;
					// The display name is looked up first among positioning beacons, then
					// door-control beacons, and otherwise falls back to the raw argument.
					case "STATUS":
						if (Program.Ips.PosBeacons == null)
						{
							_client.WriteLine("Sorry Beacons are not initiated yet, try again...");
							break;
						}

						var deviceName = Program.Ips.PosBeacons.TryGetValue(allArgs, out var posBeacon) ? posBeacon.Name : Program.Ips.DoorControlBeacons.TryGetValue(allArgs, out var doorBeacon) ? doorBeacon.Name : allArgs;;
						_client.WriteLine($"[{ServerTime.NorwayNow:HH:mm:ss.fff}] Requesting beacon status for {deviceName}...");
						try
						{
							// The backend is queried with the raw argument, not the resolved name,
							// and the result is dumped as indented JSON.
							var tracked = await Program.BelretorClient.GetBeacon("RequestBeaconStatus (Telnet)", allArgs);
							_client.WriteLine($"Beacon Status Report ({deviceName}):");
							_client.WriteLine(null);
							if (tracked == null)
							{
								_client.WriteLine("BelretorClient returned <null> for call to GetBeacon");
							}
							else
							{
								_client.WriteLine(JsonConvert.SerializeObject(tracked, Formatting.Indented) ?? "");
							}
							_client.WriteLine(null);
						}
						catch (Exception e)
						{
							_client.WriteLine($"ERROR: {e.Message}");
						}

						break;


					// Tries the exact key first, then the first tracker whose name contains the
					// argument, ignoring case. IndexOf with an empty string returns 0, so REPORT
					// with no argument matches the first tracker in enumeration order.
					case "REPORT":
						if (Program.Ips.Trackers.TryGetValue(allArgs, out var tracker) ||
						    (tracker = Program.Ips.Trackers
							    .Select(p => p.Value)
							    .FirstOrDefault(t => (t.Name.IndexOf(allArgs, StringComparison.OrdinalIgnoreCase) != -1))) != null)
						{

							var allAlarms = tracker.GetAllActiveAlarms();

							// Each active alarm prints as type:state, joined by commas; "None"
							// when there are none.
							var alarmMessage = allAlarms.Any() ? string.Join(", ", allAlarms.Select(v => $"{v.Item1}:{v.Item2}")) :
								"None";

							_client.WriteLine(null);
							_client.WriteLine("-----BEGIN TRACKER REPORT-----");
							_client.WriteLine(null);
							_client.WriteLine($"NAME: {tracker.Name}");
							_client.WriteLine($"MAC-ADDRESS: {tracker.Id}");
							_client.WriteLine($"GUID: {tracker.UnityDeviceId}");
							_client.WriteLine(null);
							_client.WriteLine($"STATUS: {alarmMessage}");
							_client.WriteLine(null);

							_client.WriteLine("LAST VALID POSITION:");
							_client.WriteLine($"X: {tracker.Position?.X}");
							_client.WriteLine($"Y: {tracker.Position?.Y}");
							_client.WriteLine(null);
							_client.WriteLine(null);
							// Tells apart a missing zone and a zone whose name is blank, so
							// neither shows as an empty field.
							_client.WriteLine(
								$"LAST VALID ZONE: {(tracker.Zone.Value == null ? "<NONE>" : string.IsNullOrWhiteSpace(tracker.Zone.Value.Name) ? "<WHITESPACE ZONE NAME>" : tracker.Zone.Value.Name)}");

							_client.WriteLine($"MOST LIKELY FLOORS: {tracker.FloorTracker}");

							// The floor calculation section is printed only when a floor report
							// exists, and each of its parts only when that part is set.
							if (tracker.FloorReport != null)
							{
								_client.WriteLine(null);
								_client.WriteLine("-----BEGIN FLOOR CALCULATION-----" + "\r\n\r\n");
								if (tracker.FloorReport.StrongestSignal != null)
								{
									_client.WriteLine("STRONGEST SIGNAL: " + tracker.FloorReport.StrongestSignal + "\r\n\r\n");
								}

								if (tracker.FloorReport.Scores != null)
								{
									foreach (var scoreLine in tracker.FloorReport.Scores)
									{
										_client.WriteLine(scoreLine + "\r\n");
									}
								}

								if (tracker.FloorReport.WinningFloor != null)
								{
									_client.WriteLine("\r\n" + $"WINNING FLOOR: {tracker.FloorReport.WinningFloor.Value}" + "\r\n");
								}
								_client.WriteLine("\r\n-----END FLOOR CALCULATION-----" + "\r\n");

								_client.WriteLine(null);
							}

							_client.WriteLine(
								$"POSITION TIME: {tracker.PositionTime?.ToNorwayLocalTime()}");
							_client.WriteLine(null);
							_client.WriteLine($"BATTERY: {tracker.BatteryPercentage}%");
							_client.WriteLine(
								$"BATTERY TIME: {tracker.BatteryPercentageTime?.ToNorwayLocalTime()}");
							_client.WriteLine(null);
							var readings = Program.Ips.Readings.GetReadings(tracker);
							if (readings.Any())
							{
								foreach (var reading in readings)
								{
									_client.WriteLine(
										$"{reading.Time.ToNorwayLocalTime():HH:mm:ss.fff} {reading.Beacon.Name} {reading.SignalStrength} dBm {reading.DistanceFromBeacon} m PosLevel d {reading.DistanceFromBeaconInPositioningLevel} m");
								}

								_client.WriteLine(null);
								// The rate is the reading count divided by the configured time
								// frame in seconds; for example, 30 readings over a 10-second
								// frame print 3. The average is taken over the same readings'
								// signal strengths.
								_client.WriteLine($"{(readings.Count / (float)Program.Configuration.Settings.TimeFrame.TotalSeconds)} readings per second, average {readings.Select(r => r.SignalStrength).DefaultIfEmpty(float.MinValue).Average()} dBm");
								_client.WriteLine(null);
							}

							_client.WriteLine("-----END TRACKER REPORT-----");
							_client.WriteLine(null);
						}
						else
						{
							_client.WriteLine("ERROR: Unknown MAC address");
						}

						break;

					case "REPORT_FALLBACK":
						_client.WriteLine("REPORT_FALLBACK is deprecated use FOLLOW");
						_client.WriteLine(null);
						break;
					// The previous subscription is always cancelled first, so any FOLLOW, even one
					// that then finds no device, ends the earlier stream. An empty argument or
					// STOP does only that.
					case "FOLLOW":
					{
						FollowCancellation?.Cancel();
						FollowCancellation?.Dispose();
						FollowCancellation = null;

						if (string.IsNullOrWhiteSpace(allArgs) || allArgs.Trim().ToUpper() == "STOP")
						{
							_client.WriteLine("Stopped receiving data from previously called FOLLOW command...");
							_client.WriteLine("");
							break;
						}

						var trackerArg = allArgs;
						// Every listen type is followed unless a dash option narrows the list.
						var types = ((StreamingTarget.ListenType[])Enum.GetValues(typeof(StreamingTarget.ListenType)))
							.ToList();

						// Optional parameter
						if (args.Any() && args[0].TrimStart().StartsWith('-'))
						{
							// A first argument starting with '-' is a comma list of numeric type
							// codes, and the rest is the target name. For "-0,2 band7", the codes
							// are [0,2], the types kept are those whose numeric value is 0 or 2,
							// and the target is "band7". Non-numeric or unknown codes are dropped,
							// so a list with no valid codes leaves types empty.
							trackerArg = allArgs.Replace(args[0], "").Trim();
							var availableRequestedTypes = new List<StreamingTarget.ListenType>();
							var requestedTypes =
								args[0].TrimStart(new[] { ' ', '-' }).Split(',', StringSplitOptions.RemoveEmptyEntries)
									.Select(x =>
									{
										if (int.TryParse(x.Trim(), out var i))
										{
											return (int?)i;
										}

										return null;
									}).Where(x => x.HasValue).Select(x => x.Value).ToList();
							foreach (var streamingType in types)
							{
								if (requestedTypes.Contains((int)streamingType))
								{
									availableRequestedTypes.Add(streamingType);
								}
							}

							types = availableRequestedTypes;
						}
						else
						{
							// HELP is recognised only without a dash option; it prints the codes
							// and ends the command without touching the subscription.
							if (allArgs.Trim().ToUpper() == "HELP")
							{
								_client.WriteLine("************ FOLLOW HELP: ************");
								_client.WriteLine("");
								_client.WriteLine(
									"FOLLOW {-" +
									$"{string.Join(",", types.Select(x => ((int)x).ToString()))}" +
									"} deviceSerialOrName => Show to much information about the device");
								_client.WriteLine("");
								_client.WriteLine(
									"parameter: -{ShortCodeForReportTypes},{ShortCodeForReportTypes}");
								_client.WriteLine(
									"ShortCodesForReportTypes:");
								_client.WriteLine(null);
								foreach (var type in types)
								{
									_client.WriteLine($"{type} = {(int)type}");
								}
								_client.WriteLine(null);
								_client.WriteLine(
									"FOLLOW HELP => Get this info");
								_client.WriteLine("");
								_client.WriteLine(
									"FOLLOW {STOP} => Stop receiving data from previously called FOLLOW command");
								_client.WriteLine("");
								break;
							}

							_client.WriteLine(
								"You follow all updates, to get less data write 'follow -{ShortCodeForReportTypes},{ShortCodeForReportTypes} wristbandId'");

							_client.WriteLine(
								"ShortCodesForReportTypes:");
							_client.WriteLine(null);
							foreach (var type in types)
							{
								_client.WriteLine($"{type} = {(int)type}");
							}

							// The default case lists the type codes and waits two seconds before
							// the subscription starts, giving the user time to read them before
							// streamed data begins.
							await Task.Delay(TimeSpan.FromSeconds(2));
						}

						// Trackers are tried first, by exact key and then by case-insensitive name
						// substring; mounted devices are tried only if no tracker matches.
						if (Program.Ips.Trackers.TryGetValue(trackerArg, out var trackerTarget) ||
						    (trackerTarget = Program.Ips.Trackers.Select(p => p.Value)
							    .FirstOrDefault(t => (t.Name.IndexOf(trackerArg, StringComparison.OrdinalIgnoreCase) != -1))) != null)
						{
							_client.WriteLine($"You follow {trackerTarget}:");
							foreach (var type in types)
							{
								_client.WriteLine($"{type}");
							}

							// A weak reference does not keep the Negotiator from being collected,
							// so a dropped session does not stay alive just because the
							// subscription exists.
							var weakClient = new WeakReference<Negotiator>(_client);
							// The new source is stored so that the next FOLLOW, or FOLLOW STOP,
							// cancels this stream.
							FollowCancellation = new CancellationTokenSource();
							StreamingSubscriptions.Add(new TelnetStreamSession(Guid.NewGuid(), weakClient,
								new[]
								{
									new StreamingTarget
									{
										DeviceId = trackerTarget.UnityDeviceId,
										Type = types
									}
								}, FollowCancellation.Token));
							break;
						}

						// Same matching and subscription as for trackers, but against mounted
						// devices.
						if (Program.Ips.MountedDevices.TryGetValue(trackerArg, out var mountedDeviceTarget) ||
						    (mountedDeviceTarget = Program.Ips.MountedDevices.Select(p => p.Value)
							    .FirstOrDefault(t => (t.Name.IndexOf(trackerArg, StringComparison.OrdinalIgnoreCase) != -1))) != null)
						{

							_client.WriteLine($"You follow {mountedDeviceTarget}:");
							foreach (var type in types)
							{
								_client.WriteLine($"{type}");
							}

							var weakClient = new WeakReference<Negotiator>(_client);
							FollowCancellation = new CancellationTokenSource();
							StreamingSubscriptions.Add(new TelnetStreamSession(Guid.NewGuid(), weakClient,
								new[]
								{
									new StreamingTarget
									{
										DeviceId = mountedDeviceTarget.UnityDeviceId,
										Type = types
									}
								}, FollowCancellation.Token));
							break;
						}
						// With no match, FollowCancellation stays null, so nothing is streaming
						// after this command.
						_client.WriteLine("Did not find any device to follow...");
						break;
					}
					// For each ID, the device record is fetched and serialized with enums as
					// strings, then parsed back into a JObject so an IPSDeviceId field can be
					// added at the end. The device properties follow. One try covers the whole
					// loop, so an error stops the remaining IDs, including a null device failing
					// at device.Id.
					case "GETDEVICEINFO":
					{
						try
						{
							foreach (var arg in args)
							{
								var deviceId = arg;
								var device = await Program.BelretorClient.GetDevice("GetDevice (Telnet)", deviceId);

								var deviceJObject = (JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(device,
									new StringEnumConverter()));
								// The extra field is placed after the current last property, and
								// Last() throws if the serialized object has no properties.
								deviceJObject.Properties().Last().AddAfterSelf(new JProperty("IPSDeviceId", device.Id.ToString()));

								_client.WriteLine($"GetDevice Report ({device.Id}):");
								_client.WriteLine(null);
								_client.WriteLine(JsonConvert.SerializeObject(deviceJObject, Formatting.Indented) ?? "");
								_client.WriteLine(null);
								var deviceProperties = await Program.BelretorClient.GetDeviceProperties("GetDeviceProperties (Telnet)", deviceId);
								if (deviceProperties?.Success == true)
								{
									{
										_client.WriteLine("Properties:");
										foreach (var deviceProp in deviceProperties.Properties)
										{
											// The white-list key property is shown as JSON, and
											// when it decodes to a key, also as hex, as Base64 and
											// as a group relay entry. All other properties print
											// as Base64.
											if (deviceProp.Property == Veltelio.IndoorPositioning.BelretorClient.BelretorClient.WhiteListKeyProperty.ToString())
											{
												_client.WriteLine($"WhiteListKeyProperty {deviceProp.Property}:");
												_client.WriteLine(JsonConvert.SerializeObject(deviceProp.Value, Formatting.Indented) ?? "");
												// When the bytes do not decode to a key, only the
												// JSON form is printed.
												var key = DoorMan.ArrayToBelretorSystemKey(deviceProp.Value);
												if (key != null)
												{
													_client.WriteLine($"0x{key:X}");
													_client.WriteLine(Convert.ToBase64String(deviceProp.Value) ?? "");
													_client.WriteLine(DoorMan.PrintRelayEntry(key.Value, RelayEntryType.Group) ?? "");
												}
											}
											else
											{
												_client.WriteLine($"{deviceProp.Property}: '{Convert.ToBase64String(deviceProp.Value)}'");
											}
										}
									}
								}
							}
						}
						catch (Exception e)
						{
							_client.WriteLine($"ERROR: {e.Message}");
						}

						break;
					}
					// Adds the same IPSDeviceId field to every device and prints them all as one
					// indented JSON array.
					case "GETDEVICESINFO":
					{
						try
						{
							var devices = await Program.BelretorClient.GetDevices("GetDevices (Telnet)");

							var deviceList = new List<object>();
							foreach (var device in devices)
							{
								var deviceJObject = (JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(device,
									new StringEnumConverter()));
								deviceJObject.Properties().Last().AddAfterSelf(new JProperty("IPSDeviceId", device.Id.ToString()));

								deviceList.Add(deviceJObject);
							}
							_client.WriteLine("GetDevice Report:");
							_client.WriteLine(null);
							_client.WriteLine(JsonConvert.SerializeObject(deviceList, Formatting.Indented) ?? "");
							_client.WriteLine(null);
						}
						catch (Exception e)
						{
							_client.WriteLine($"ERROR: {e.Message}");
						}

						break;
					}
					// Needs a property ID, a Base64 value and at least one device ID. The value is
					// decoded once before the loop, so bad Base64 throws a FormatException before
					// any device is contacted.
					case "SETDEVICEPROPERTY":
					{
						// [0] = PropertyId
						// [1] = PropertyValueAsBase64
						// [2-...] = DeviceId(s)
						try
						{
							if (args.Count < 3)
							{
								_client.WriteLine("Wrong number of arguments...");
								break;
							}

							var propertyId = args[0];
							var data = Convert.FromBase64String(args[1]);

							foreach (var arg in args.Skip(2))
							{
								var deviceId = arg;
								var response = await Program.BelretorClient.SetDeviceProperty("Telnet", deviceId, propertyId, data);

								_client.WriteLine($"SetDeviceProperty Report:");
								_client.WriteLine(null);
								// A null response counts as Failure, and its Status prints empty.
								var success = response?.Success == true ? "Success" : "Failure";
								_client.WriteLine($"Device Mac: {deviceId}");
								_client.WriteLine($"Result: {success}");
								_client.WriteLine($"Status: {response?.Status}");
								_client.WriteLine(null);
							}
						}
						catch (Exception e)
						{
							_client.WriteLine($"ERROR: {e.Message}");
						}
						break;
					}
					// Each device has its own try, so a failed read on one device is reported and
					// the loop moves on to the next.
					case "READDEVICEPROPERTY":
					{
						try
						{
							if (args.Count < 2)
							{
								_client.WriteLine("Wrong number of arguments...");
								break;
							}

							var propertyId = args[0];
							foreach (var arg in args.Skip(1))
							{
								var deviceId = arg;
								try
								{
									var response = await Program.BelretorClient.ReadDeviceProperty("Telnet", deviceId, propertyId);
									_client.WriteLine($"ReadDeviceProperty Report:");
									_client.WriteLine(null);
									_client.WriteLine($"Device Mac: {deviceId}");
									_client.WriteLine($"PropertyId: {propertyId}");
									// A null response throws here, and the per-device catch
									// reports it.
									_client.WriteLine($"Value: '{Convert.ToBase64String(response.Value)}'");
									_client.WriteLine(null);
								}
								catch (Exception propertyException)
								{
									_client.WriteLine($"ReadDeviceProperty FAILED:");
									_client.WriteLine(null);
									_client.WriteLine($"Device Mac: {deviceId}");
									_client.WriteLine($"PropertyId: {propertyId}");
									_client.WriteLine($"ERROR: {propertyException.Message}");
								}
							}
						}
						catch (Exception e)
						{
							_client.WriteLine($"ERROR: {e.Message}");
						}
						break;
					}
					// Enum.Parse ignores case and also accepts numeric strings. An unknown mode
					// name throws before any device is touched and is reported by the outer catch.
					case "SETDEVICEMODE":
					{
						if (args.Count < 2)
						{
							_client.WriteLine("Wrong number of arguments...");
							break;
						}

						try
						{
							var mode = (DeviceMode)Enum.Parse(typeof(DeviceMode), args[0], ignoreCase: true);
							foreach (var arg in args.Skip(1))
							{
								var deviceId = arg;
								try
								{
									var modeSwitched = await Program.BelretorClient.SwitchDeviceMode(deviceId, mode, "Telnet");
									if (modeSwitched == null)
									{
										_client.WriteLine(
											$"Failed SwitchDeviceMode on device: {deviceId} mode: {mode}, Error: Unknown");
										// A null result leaves the loop, so the devices after this
										// one are not switched.
										break;
									}

									_client.WriteLine(
										$"Mode set to {mode} for device: {deviceId}");
								}
								catch (Exception e)
								{
									_client.WriteLine(
										$"Failed SwitchDeviceMode on device: {deviceId} mode: {mode}, Error: {e.Message}");
								}
							}
						}
						catch (Exception e)
						{
							_client.WriteLine($"ERROR: {e.Message}");
						}
						break;
					}
					// Three modes: "potentials" in any case lists every potential device, any
					// other argument is upper-cased and looked up as one device, and no argument
					// lists the active ones.
					case "CLIMAXCONNECTIONS":
						try
						{
							var devices = new List<(string, ClimaxDeviceItem)>();
							if (allArgs?.ToLower() == "potentials")
							{
								_client.WriteLine(
									"Report for all potential climax devices on lan:");
								_client.WriteLine(
									"OBS, if IPS is just started, this may not include all, wait 10 min...");
								devices = ClimaxDeviceAdmin.GetAllPotentialDevices();
							}
							else if (!string.IsNullOrWhiteSpace(allArgs))
							{
								_client.WriteLine($"Report for {allArgs}:");
								var device = ClimaxDeviceAdmin.GetDeviceInfo(allArgs.ToUpper());
								if (device != null)
								{
									devices.Add((allArgs.ToUpper(), device));
								}
							}
							else
							{
								_client.WriteLine(
									"Report for all connected climax devices:");
								devices = ClimaxDeviceAdmin.GetAllActiveDevices();
							}

							if (!devices.Any())
							{
								_client.WriteLine(
									"No device connected or Climax device configuration not started yet...");
							}
							else
							{
								foreach (var device in devices)
								{
									_client.WriteLine(string.Format(
										"Device: '{0}' Model: '{1}' LastTcpPingUtc: '{2}' LastUdpPingUtc: '{3}' " +
										"Ip: '{4}' Firmware: '{5}' Id: '{6}' ShouldBeConnected: '{7}'",
										device.Item1,
										device.Item2.ClimaxModel,
										device.Item2.TcpConnectedUtc,
										device.Item2.UdpConnectedUtc,
										device.Item2.Ip,
										device.Item2.FirmwareVersion,
										device.Item2.Id,
										device.Item2.Active));
								}
							}
						}
						catch (Exception e)
						{
							_client.WriteLine($"ERROR: {e.Message}");
						}
						break;
					// args[0] is the target device address and args[1] a file name under
					// Data/firmware or a URL. The target is the one potential device that has an
					// IP and whose ID matches args[0] after both go through ToMacAddress.
					// SingleOrDefault throws if two devices match.
					case "CLIMAXFIRMWARE":
						if (args.Count < 2)
						{
							_client.WriteLine("ERROR: Not upgrading firmware. Invalid input.");
							break;
						}

						try
						{
							var match =
								ClimaxDeviceAdmin
									.GetAllPotentialDevices()
									.Where(x =>
									{
										if (string.IsNullOrEmpty(x.Item2.Ip))
										{
											return false;
										}

										return x.Item1.ToMacAddress() == args[0].ToMacAddress();
									}).Select(x => x.Item2).SingleOrDefault();
							if (match == null)
							{
								_client.WriteLine(
									$"ERROR: target device {args[0]} not found.");
								break;
							}

							var fileName = args[1];

							// Resolves the name under Data/firmware and throws when the resolved
							// full path falls outside that folder; for example, "../x.bin" throws.
							// On success it returns the relative path, not the full one.
							string Path(string name)
							{
								const string firmwareFolder = "Data/firmware";
								var folder = System.IO.Path.GetFullPath(firmwareFolder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
								var full = System.IO.Path.GetFullPath(System.IO.Path.Combine(firmwareFolder, name));
								if (!full.StartsWith(folder, StringComparison.Ordinal))
								{
									throw new ArgumentException($"Invalid firmware file name ({name})");
								}
								return firmwareFolder + @"/" + name;
							}
							// For a URL, the file name becomes the last URI segment and the
							// download is written to that file in the firmware folder.
							// FileMode.Create overwrites any file already there.
							if (args[1].Contains("://"))
							{
								// Download
								var uri = new Uri(args[1]);
								fileName = uri.Segments.LastOrDefault() ?? "Firmware.bin";
								const string folderPath = "Data/firmware";
								var response = await new HttpClient().GetAsync(uri);
								// The folder is created first, because opening the FileStream
								// fails if the directory does not exist.
								Directory.CreateDirectory(folderPath);

								await using (var file = new FileStream(
									Path(fileName),
									FileMode.Create))
								{
									await response.Content.CopyToAsync(file);
								}
							}

							// Both paths end here: a plain name must already exist, and a URL must
							// have been saved under its segment name.
							if (!File.Exists(Path(fileName)))
							{
								_client.WriteLine(
									$"ERROR: Not upgrading firmware for {args[0]}. Invalid firmware file path. ({args[1]})");
								break;
							}

							// PoE devices get the PoE update; Pwsr, a null model and any other
							// model all take the Pwsr path. Only the bare file name is passed, not
							// the folder path.
							switch (match.ClimaxModel)
							{
								case ClimaxDeviceItem.ClimaxType.Pwsr:
								case null:
								default:
									await ClimaxDeviceAdmin.SendPwsrFirmwareUpdate(match.Ip,
										fileName);
									break;
								case ClimaxDeviceItem.ClimaxType.PoE:
									await ClimaxDeviceAdmin.SendPoEFirmwareUpdate(match.Ip,
										fileName);
									break;
							}

							// This message is written after the send call returns.
							_client.WriteLine(
								$"Upgrading firmware for {args[0]}...");
						}
						catch (Exception e)
						{
							_client.WriteLine($"ERROR: {e.Message}");
						}

						break;
					case "TIME":
						_client.WriteLine(null);
						_client.WriteLine(
							$"SERVER UTC {ServerTime.UtcNow:o}");
						_client.WriteLine(
							$"SERVER LOCAL {ServerTime.NorwayNow:o}");
						_client.WriteLine(
							$"SERVER OFFSET {ServerTime.Offset}");
						_client.WriteLine(
							"LOCALHOST / LOCAL TIMEZONE " +
							DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss zzz"));
						_client.WriteLine(null);
						break;
					// Shows the current controller connection, if there is one, then every
					// discovered controller in ascending Priority.
					case "CONTROLLERS":
						_client.WriteLine(null);
						var controller = Program.ControllerClient != null ? await Program.ControllerClient.GetCurrentConnection() : null;
						if (controller != null)
						{
							_client.WriteLine("Currently connected to controller: " + controller.Host);
						}
						else
						{
							_client.WriteLine("Currently not connected to a controller...");
						}
						_client.WriteLine("Known controllers:");
						foreach (var c in ControllerDiscovery.Controllers.OrderBy(x => x.Value.Priority))
						{
							_client.WriteLine($"IP: {c.Key} Priority: {c.Value.Priority} DiscoveredUtc: {c.Value.DiscoveredUtc} ConnectionAttempts: {c.Value.ConnectionAttempts} IsProjectController: {c.Value.ProjectController} SpuxVersion: {c.Value.Version}");
						}
						_client.WriteLine(null);
						break;
					// Shows the traffic servers ordered by their stored value, which is printed as
					// the connection attempt count.
					case "TRAFFICSERVERS":
						_client.WriteLine(null);
						var connection = Program.TrafficServerClient != null ? await Program.TrafficServerClient.GetCurrentConnection() : null;
						if (connection != null)
						{
							_client.WriteLine("Currently connected to trafficserver: " + connection.Host);
						}
						else
						{
							_client.WriteLine("Currently not connected to a trafficserver...");
						}
						_client.WriteLine("Known trafficservers:");
						foreach (var c in Program.Configuration.TrafficServers.OrderBy(x => x.Value))
						{
							_client.WriteLine($"Host: {c.Key} ConnectionAttempts: {c.Value}");
						}
						_client.WriteLine(null);
						break;

					case "DISCONNECT":
						await DisconnectDevice(allArgs);

						break;
					// A known door-control beacon ID syncs only that beacon. "ALL" passes null,
					// which syncs all of them. The beacon check comes first, so a beacon keyed
					// "ALL" would be synced alone.
					case "DOOR_FORCE_SYNC":
						if (Program.Ips.DoorControlBeacons.TryGetValue(allArgs, out _))
						{
							Program.DoorMan.ForceSync(allArgs);
							_client.WriteLine($"Sync {allArgs} initiated. See program log...");
						}
						else if (allArgs.Trim().ToUpper() == "ALL")
						{
							Program.DoorMan.ForceSync(null);
							_client.WriteLine(
								$"Sync all doorcontrol beacons initiated. See program log...");
						}
						else
						{
							_client.WriteLine("ERROR: No such beacon");
						}

						break;

					// Compares desired and current door states for the union of beacon IDs in both
					// lists, ordered by their string form. Climax-tech beacons list their desired
					// input entries as in sync without comparing. Other beacons get one line per
					// relay entry saying what a sync would do.
					case "DOOR_STATUS":
						var desiredState = Program.DoorMan.DesiredState;
						var currentState = Program.DoorMan.CurrentState;
						// Each beacon appears once even when it is in both lists.
						foreach (var beaconId in new[] { desiredState, currentState }.SelectMany(v => v.Select(w => w.BeaconId)).Distinct().OrderBy(v => v.ToString()))
						{
							Program.Ips.AllBeacons.TryGetValue(beaconId, out var beacon);
							_client.WriteLine($"----- BEACON {beacon}-----");
							// Check if this is a climax so we just can check if all is ok :), or many to many:)
							if (beacon?.Device.Tech == DeviceTech.Climax)
							{
								Program.DoorMan.DesiredStateInputData.TryGetValue(beacon.Id, out var desires);
								foreach (var entry in desires ?? new())
								{
									foreach (var desireTracker in entry.Trackers)
									{
										_client.WriteLine(
											$"Device: {desireTracker} Parameters: {entry.State},{entry.Priority},{entry.TypeOffset} => IN SYNC (OK) ");
									}
								}
							}
							else
							{
								// Either side may be missing for this beacon; the null-conditional
								// Devices and the Where filter let an entry known to only one side
								// still be listed.
								var desired = desiredState.FirstOrDefault(v => v.BeaconId == beaconId);
								var actual = currentState.FirstOrDefault(v => v.BeaconId == beaconId);
								// The anonymous type gives value equality over identifier and
								// type, so Distinct merges entries present on both sides. Entries
								// are ordered by type, then by address text.
								foreach (var relayEntryIdentifier in new[] { desired?.Devices, actual?.Devices }.Where(v => v != null)
									.SelectMany(v => v.Select(w => new { w.RelayEntryIdentifier, w.Type })).Distinct()
									.OrderBy(v => v.Type).ThenBy(v => Utils.UlongToMac(v.RelayEntryIdentifier)))
								{
									var actualEntry = actual?.Devices.FirstOrDefault(v =>
										v.RelayEntryIdentifier == relayEntryIdentifier.RelayEntryIdentifier && v.Type == relayEntryIdentifier.Type);
									var desiredEntry = desired?.Devices.FirstOrDefault(v =>
										v.RelayEntryIdentifier == relayEntryIdentifier.RelayEntryIdentifier && v.Type == relayEntryIdentifier.Type);
									var s = $"{DoorMan.PrintRelayEntry(relayEntryIdentifier.RelayEntryIdentifier, relayEntryIdentifier.Type)} => ";

									// No desired entry means the current one would be removed. A
									// desired entry with no current one would be added. When both
									// exist, Equals decides between in sync and needs sync.
									if (desiredEntry == null)
										s += "REMOVE";
									else if (actualEntry == null)
										s += "ADD";
									else
									{
										if (desiredEntry.Equals(actualEntry))
											s += "IN SYNC (OK)";
										else
											s += "NEEDS SYNC";
									}
									_client.WriteLine(s);
								}
							}
							_client.WriteLine("----- BEACON END-----");
							_client.WriteLine(null);
						}
						break;

					// The text after the beacon ID, including its leading space, is sent with CRLF
					// added as raw ASCII over the beacon's TCP client. For "b1 hello", allArgs is
					// "b1 hello" and " hello\r\n" is written.
					case "CLIMAX_TCP":
						if (args.Count == 0)
						{
							_client.WriteLine("Wrong number of arguments...");
							break;
						}

						if (Program.Ips.DoorControlBeacons.TryGetValue(args[0], out var climaxBeacon) && climaxBeacon.ClimaxTcpClient != null)
						{
							_client.WriteLine("Sending message to PWSR...");
							var arg = allArgs.Substring(args[0].Length, allArgs.Length - args[0].Length) +
								      "\r\n";
							var climaxPacket = Encoding.ASCII.GetBytes(arg);
							climaxBeacon.ClimaxTcpClient?.Write(climaxPacket, 0, climaxPacket.Length);
						}
						else
						{
							_client.WriteLine($"ERROR: No connection to beacon {args[0]}");
						}
						break;
					// A single-word argument keeps only the groups that contain it as a door or
					// have a tracker with that exact ID. An argument with spaces is ignored and
					// all groups print.
					case "DOOR_GROUPS":
						if (Program.DoorMan.DeviceGroupsMembership != null)
						{
							var groups = Program.DoorMan.DeviceGroupsMembership;
							if (!string.IsNullOrEmpty(allArgs) && !allArgs.Contains(" "))
							{
								_client.WriteLine($"Door groups for: {allArgs}");
								groups = groups.Where(x => x.Doors.Contains(allArgs) || x.Trackers.Any(y => y.Id == allArgs)).ToList();
							}
							foreach (var group in groups.OrderBy(x => x.Id))
							{
								_client.WriteLine($"----- GROUP {group.Id}-----");
								_client.WriteLine(
									$"Priority: {group.Priority} State: {group.State} RssiOffset: {group.TypeOffset}");
								_client.WriteLine("Doors:");
								foreach (var door in group.Doors)
								{
									// Doors known in AllBeacons show their name in parentheses;
									// unknown ones print the bare ID.
									_client.WriteLine(!Program.Ips.AllBeacons.TryGetValue(door, out var b) ? door ?? "" : $"{door} ({b.Name})");
								}
								_client.WriteLine("Trackers:");
								foreach (var member in group.Trackers)
								{
									_client.WriteLine($"{member.Id} ({member.Name})");
								}
								_client.WriteLine("----- GROUP END-----");
							}
							break;
						}
						_client.WriteLine("Door group membership does not seem to be sett yet...");
						break;
					// Groups trackers with at least one active alarm by zone. The first counter
					// counts all alarms and the second counts trackers. Labels read tracker.alarm,
					// with the tracker number running across all zones: two trackers with one and
					// two alarms print 1.1, 2.1 and 2.2, and the total is 3 alarms and 2 trackers.
					case "ALARMS":
						_client.WriteLine(null);
						var alarmsZoneCount = 0;
						var alarmsTrackerCount = 0;
						foreach (var t in Program.Ips.Trackers.Where(t => t.Value.GetAllActiveAlarms().Any()).GroupBy(t => t.Value.Zone.Value))
						{
							_client.WriteLine($"");
							_client.WriteLine("Zone: " + (t.Key == null ? "<unknown>" : t.Key.ToString()));
							foreach (var trackerPair in t)
							{
								alarmsTrackerCount++;
								var alarmsInTrackerCount = 0;
								// The zone's average height is printed next to the position; it is
								// empty when the zone is unknown.
								var position = trackerPair.Value.Position != null ? $"Pos: {trackerPair.Value.Position}, {t.Key?.AvgZ}" : "";
								_client.WriteLine($" {alarmsTrackerCount}) {trackerPair} {position}");
								foreach (var alarm in trackerPair.Value.GetAllActiveAlarms())
								{
									alarmsZoneCount++;
									alarmsInTrackerCount++;
									_client.WriteLine(
										$"  {alarmsTrackerCount}.{alarmsInTrackerCount}: Alarm: {alarm.Item1} State: {alarm.Item2}");
								}
							}
						}

						_client.WriteLine(null);
						_client.WriteLine($"{alarmsZoneCount} active alarms, {alarmsTrackerCount} active trackers");
						_client.WriteLine(null);
						break;
					case "WHAT":
						_client.WriteLine("They speak English in What?");
						break;
					// Static command list, except the SETDEVICEMODE line, which lists the
					// DeviceMode values at run time.
					case "HELP":
						_client.WriteLine("TELNET COMMANDS:");
						_client.WriteLine("****************");
						_client.WriteLine("QUIT => Close connection");
						_client.WriteLine("");
						_client.WriteLine("EXIT => Close connection");
						_client.WriteLine("");
						_client.WriteLine("BYE => Close connection");
						_client.WriteLine("");
						_client.WriteLine(
							"CONFIG => Show IPS loaded configuration Obs: Names and Values are not as they are sett in configuration file, se documentation");
						_client.WriteLine("");
						_client.WriteLine("LOG_LEVEL <normal | verbose> => Show current log level, if parameter set to normal or verbose we reset the level for the lifespan of the IPS instance. To set this permanent, edit configuration file");
						_client.WriteLine("");
						_client.WriteLine("FOREST <lock> => Show network topology, if you write lock print lock status (Takes time)");
						_client.WriteLine("");
						_client.WriteLine("ALARMS => Get active alarms by zone");
						_client.WriteLine("");
						_client.WriteLine("RELAY_ENTRIES <beaconId> => Get relay settings for a beacon");
						_client.WriteLine("");
						_client.WriteLine("DOOR_FORCE_SYNC <beaconId | ALL> => Wipe current state, forcing a resynchronization of door beacons");
						_client.WriteLine("");
						_client.WriteLine("DOOR_STATUS => Print current and desired state of all door beacons");
						_client.WriteLine("");
						_client.WriteLine("DOOR_GROUPS [beaconId | wristbandId] => Print currently calculated door groups with members, if device mentioned, only for this device");
						_client.WriteLine("");
						_client.WriteLine("CLIMAX_TCP <beaconId> message => Send TCP packet to Climax PWSR");
						_client.WriteLine("");
						_client.WriteLine("SET_BEACON_WINDOW <deviceId> <windowSize>");
						_client.WriteLine("");
						_client.WriteLine("GET_BEACON_ANTENNA <deviceId> => A request to get used antenna on beacon");
						_client.WriteLine("");
						_client.WriteLine("SET_BEACON_ANTENNA <deviceId> <External | Internal> => A request to switch used antenna on beacon");
						_client.WriteLine("");
						_client.WriteLine("OFF <wristbandId> => Turn alarm off");
						_client.WriteLine("");
						_client.WriteLine("STATUS <beaconId> => Get beacon status");
						_client.WriteLine("");
						_client.WriteLine("HEALTH => Get connection health");
						_client.WriteLine("");
						_client.WriteLine("REPORT <wristbandId> => Get wristband report");
						_client.WriteLine("");
						_client.WriteLine("FOLLOW {-N,N} deviceSerial => Show to much information about the device");
						_client.WriteLine("");
						_client.WriteLine("FOLLOW HELP => Get info about what options FOLLOW function has");
						_client.WriteLine("");
						_client.WriteLine("FOLLOW STOP => Stop receiving data from previously called FOLLOW command");
						_client.WriteLine("");
						_client.WriteLine("GETDEVICEINFO <deviceId> [deviceId] ... => Get information about one or more devices from Belretor");
						_client.WriteLine("");
						_client.WriteLine("GETDEVICESINFO => Get information about all devices from Belretor");
						_client.WriteLine("");
						_client.WriteLine("SETDEVICEPROPERTY PropertyId PropertyValueAsBase64 <deviceId> [deviceId] ... => Set Device property on belretor device");
						_client.WriteLine("");
						_client.WriteLine("READDEVICEPROPERTY PropertyId <deviceId> [deviceId] ... => Read Device property for belretor device from gateway");
						_client.WriteLine("");
						_client.WriteLine("CLIMAXCONNECTIONS <mac | 'potentials'> => Get information about all devices that should have been connected, potential connections or a specific connection");
						_client.WriteLine("");
						_client.WriteLine("CLIMAXFÌRMWARE <mac> <url | filename> => Update climax firmware from internal or url path reference, if filename it should be relative to Data/firmware folder");
						_client.WriteLine("");
						_client.WriteLine("TIME => current IPS timestamp");
						_client.WriteLine("");
						_client.WriteLine(
							"DISCONNECT <beaconId> => Disconnects beacon from network in order to regenerate network topology and/or change antenna choice.");
						_client.WriteLine("");
						_client.WriteLine("DESTROYFOREST => Disconnects all beacons that connect directly to a gateway, forcing the forest to regrow.");
						_client.WriteLine("");
						_client.WriteLine($"SETDEVICEMODE <{string.Join(" | ", Enum.GetValues(typeof(DeviceMode)).Cast<DeviceMode>())}> <deviceId> [deviceId] ... => Set the device mode for belretor devices.");
						_client.WriteLine("");
						_client.WriteLine("CONTROLLERS => Show known controllers");
						_client.WriteLine("");
						_client.WriteLine("TRAFFICSERVERS => Show known trafficservers");
						_client.WriteLine("");
						break;
					default:

						if (command.Length > 0)
						{
							_client.WriteLine("Say what?");
						}

						break;
				}

				// This continue jumps past the local function below, which is only a declaration
				// and never runs as a step of the loop.
				continue;

				// Captures this iteration's args and command; it needs an exact argument count and
				// writes the expected count on a mismatch.
				bool SanityCheckParams(int expectedCount)
				{
					if (args.Count == expectedCount)
					{
						return true;
					}

					_client.WriteLine($"{command}: Wrong number of arguments. Expected:{expectedCount}");
					return false;
				}
			}
		}

		/// <summary>
		/// Maps relay states to the labels shown by RELAY_ENTRIES: Relay2 is Change, Relay1 is
		/// Override, None is Keep. Any other value falls back to its enum name.
		/// </summary>
		static string GetRelayStateName(RelayState relayState)
		{
			switch (relayState)
			{
				case RelayState.Relay2:
					return "Change";
				case RelayState.Relay1:
					return "Override";
				case RelayState.None:
					return "Keep";
				default:
					return relayState.ToString();
			}
		}

		/// <summary>
		/// Sends one disconnect request and reports the outcome. A null result counts as an unknown
		/// error. Exceptions are caught here, so callers looping over beacons keep going.
		/// </summary>
		async Task DisconnectDevice(string beaconId)
		{
			try
			{
				if (await Program.BelretorClient.DisconnectDevices(beaconId, "Telnet") != null)
				{
					_client.WriteLine(
						$"{beaconId} was requested to disconnect");
				}
				else
				{
					_client.WriteLine(
						$"Could not disconnect {beaconId}. Error: Unknown");
				}
			}
			catch (Exception e)
			{
				_client.WriteLine(
					$"Could not disconnect {beaconId}. Error: {e.Message}");
			}
		}
	}
}
