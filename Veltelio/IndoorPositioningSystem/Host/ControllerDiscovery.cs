using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Veltelio.IndoorPositioning;
using Veltelio.IndoorPositioning.Core;
using static Veltelio.IndoorPositioning.Logging;

using Veltelio.IndoorPositioningSystem.Host.Utils;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.Tasks;

using static Veltelio.Utils.Crypto.Crypt;


#pragma warning disable 1591

namespace Veltelio.IndoorPositioningSystem.Host
{
    public static class ControllerDiscovery
    {
        /// <summary>
        /// Sockets of the current run. AddSocket adds a socket only after its bind succeeds, and
        /// StopDiscover swaps in an empty list after closing each one.
        /// </summary>
        private static List<Socket> _mcastSockets = new List<Socket>();

        private static IPAddress _mcastAddress;
        private static int _mcastPort;

        public static ConcurrentDictionary<string, ControllerInfo> Controllers = new ConcurrentDictionary<string, ControllerInfo>();

        public static async Task StartDiscover()
        {
            // Closing the sockets of an earlier run first makes their receive loops exit, so
            // repeated calls do not pile up sockets on the same port.
            StopDiscover();

            _mcastAddress = IPAddress.Parse(Program.Configuration.Settings.DiscoveryGroup);
            _mcastPort = 19656;

            await StartMulticast();

            // One token source is shared by all loops and cancelled after 30 seconds. ReceiveFrom
            // blocks, so the loops check it only between packets: a loop on a quiet socket keeps
            // waiting until a packet arrives or the socket is closed.
            var discoveryCancellation = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            foreach (var mcastSocket in _mcastSockets)
            {
                // The closure captures the foreach variable, which is a fresh variable per
                // iteration in C# 5 and later, so each loop reads its own socket.
                AsyncHelper.RunBackgroundTask(() =>
                {
                    ReceiveBroadcastMessages(mcastSocket, discoveryCancellation);
                });
            }

            if (_mcastSockets.Any())
                Log("Discovering Controllers on sockets " + string.Join(", ", _mcastSockets.Select(x => x.LocalEndPoint.ToString().Split(":")[0])) + "...");
        }

        public static void StopDiscover()
        {
            foreach (var mcastSocket in _mcastSockets)
            {
                mcastSocket.Close();
                mcastSocket.Dispose();
            }
            _mcastSockets = new List<Socket>();
        }

        /// <summary>
        /// Reads packets from one socket until the shared token is cancelled or the socket fails.
        /// The 4096-byte buffer is reused for every packet, and only its first length bytes are
        /// decoded.
        /// </summary>
        private static void ReceiveBroadcastMessages(Socket mCastSocket, CancellationTokenSource discoveryCancellation)
        {
            var recv = new byte[4096];
            // ReceiveFrom needs a starting endpoint and overwrites it with the sender's address;
            // the value is not used afterwards.
            EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                while (!discoveryCancellation.IsCancellationRequested)
                {
                    try
                    {
                        var length = mCastSocket.ReceiveFrom(recv, ref ep);

                        var kbuf = new byte[16];
                        // The first byte of each packet selects the key: it is added to a fixed
                        // base, so packets with different first bytes are decoded with different
                        // keys.
                        var key = 1787376543UL + recv[0];
                        Array.Copy(BitConverter.GetBytes((long) key), 0, kbuf, 6, 8);

                        // Returns a count and an initial cipher state derived from this key.
                        var (length0, state) = Scrambler.UnscrambleBroadcast((long) key, "<broadcast-scramble-key>");

                        var state0 = new RC4.State(state);
                        // The output of this run over a zero-filled buffer of length0 bytes is
                        // discarded; the packet itself is decoded by the next call from the same
                        // state0.
                        RC4.Run(state0, new byte[length0], 0, length0);

                        // Decoding starts at offset 1 because byte 0 carried the key selector, so
                        // length - 1 bytes are decoded.
                        var state1 = RC4.Run(state0, recv, 1, length - 1);

                        // The decoded bytes are read as ASCII, so any byte above 127 becomes '?'.
                        var msg = Encoding.ASCII.GetString(state1, 0, state1.Length);

                        ProcessCommand(msg, recv, length, mCastSocket.LocalEndPoint);
                    }
                    catch (SocketException)
                    {
                        // When StopDiscover closes the socket during a blocking receive, the error
                        // surfaces here or as ObjectDisposedException below. Either one ends the
                        // loop, and the finally block then releases the socket.
                        return;
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Any other failure, such as a decode error, is logged and the loop goes
                        // on to the next packet.
                        LogError($"Error reading controller broadcast massage. Error: {ex}");
                    }
                }
            }
            finally
            {
                // This also releases the socket when the loop ends by cancellation. Disposing a
                // socket that StopDiscover already closed has no further effect.
                mCastSocket.Close();
                mCastSocket.Dispose();
            }
        }
        
        /// <summary>
        /// Tokens are split on single spaces and newlines, and token 2 names the message kind.
        /// Messages with fewer than six tokens are ignored.
        /// </summary>
        private static void ProcessCommand(string command, byte[] bytes, int length, EndPoint localEndPoint)
        {
            var args = command.Split(new[] { ' ', '\n' });
            try
            {
                if (args.Length < 6)
                    return;

                IPAddress ip = null;
                var priority = 0;
                string version = null;

                // Only the two kinds below set ip; any other kind leaves it null, and the message
                // is dropped by the check after the switch.
                switch (args[2])
                {
                    case "sxcast_invite":
                        ip = IPAddress.Parse(args[6].Trim(new[] { ' ', '"' }));
                        priority = int.Parse(args[5].Trim());
                        version = args.Length > 9 ? args[9].Trim(new[] { ' ', '"' }) : null;
                        break;
                    case "discovery":
                        // For discovery, token 5 is Base64 of ASCII JSON. Any 'KNXopen' fragment
                        // in the exact form shown is cut before parsing, so the object ends at the
                        // preceding brace. CtrlIP and SxcastPriority must be present (a missing
                        // key throws), while SpuxBuild is optional.
                        var dict = JsonConvert.DeserializeObject<Dictionary<string, object>>(Encoding.ASCII.GetString(Convert.FromBase64String(args[5].Trim())).Replace("}'KNXopen':0}", "}").Replace("}'KNXopen':1}", "}"));
                        ip = IPAddress.Parse(dict["CtrlIP"].ToString());
                        priority = int.Parse(dict["SxcastPriority"].ToString());
                        version = dict.ContainsKey("SpuxBuild") ? dict["SpuxBuild"].ToString().Trim() : null;
                        break;
                }

                if (ip == null)
                    return;

                // Controllers that report no version are ignored; this includes invites with fewer
                // than ten tokens.
                if (string.IsNullOrEmpty(version))
                    return;

                // Keying by address text means repeated packets from one controller refresh a
                // single entry. A new entry starts with zero connection attempts and
                // ProjectController false. An update keeps those two values from the old entry and
                // takes the new priority, version and discovery time.
                Controllers.AddOrUpdate(ip.ToString(),
                    //Add
                    s =>
                    {
                        Log($"Found new Controller: {ip} SxcastPriority: {priority} SpuxVersion: {version} EndPoint: {localEndPoint.ToString().Split(":")[0]}", logLevel: IpsLogLevel.Info);
                        return new ControllerInfo()
                        {
                            ProjectController = false,
                            DiscoveredUtc = ServerTime.UtcNow,
                            ConnectionAttempts = 0,
                            Priority = priority,
                            Version = version,
                        };
                    },
                    //Update
                    (key, oldValue) => new ControllerInfo()
                    {
                        DiscoveredUtc = ServerTime.UtcNow,
                        ConnectionAttempts = oldValue.ConnectionAttempts,
                        Priority = priority,
                        ProjectController = oldValue.ProjectController,
                        Version = version
                    });
            }
            catch (Exception ex)
            {
                // Any parse failure, such as a missing token or a malformed address, ends up here.
                // The raw packet is logged in Base64 rather than the decoded text, so malformed
                // input can be inspected.
                Log($"Error discovering controllers. Could not parse message: (byte[] as base64)'{Convert.ToBase64String(bytes, 0, length)}' ERROR: {ex}");
            }
        }
        
        /// <summary>
        /// On Linux a single socket bound to the wildcard address is used; elsewhere one socket is
        /// tried per address from LocalIpCache. A socket error on one address is logged, and the
        /// remaining addresses are still tried.
        /// </summary>
        private static async Task StartMulticast()
        {
            try
            {
                var localIps = new List<IPAddress>();
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    localIps.Add(IPAddress.Any);
                }
                else
                {
                    localIps = (await LocalIpCache.LocalIps.GetValueAsync()).ToList();
                }

                foreach (var ip in localIps)
                {
                    try
                    {
                        AddSocket(ip);
                    }
                    catch (SocketException ex)
                    {
                        if (ex.Message.Contains("Address already in use"))
                        {
                            Controllers.AddOrUpdate("127.0.0.1", new ControllerInfo()
                            {
                                DiscoveredUtc = ServerTime.UtcNow,
                                Priority = int.MaxValue - 2,
                                ConnectionAttempts = 0,
                                ProjectController = false,
                                Version = "Unknown",
                            },
                            (key, oldValue) => new ControllerInfo()
                            {
                                DiscoveredUtc = ServerTime.UtcNow,
                                Priority = oldValue.Priority,
                                ConnectionAttempts = oldValue.ConnectionAttempts,
                                ProjectController = oldValue.ProjectController,
                                Version = oldValue.Version,
                            });
                            Log($"Controller discovery not possible on ({ip}), added local controller");
                        }
                        else
                            Log($"Error discovering controllers on ({ip}): {ex}");
                    }
                }
            }
            catch (Exception ex)
            {
                // An error outside the per-address handling, such as failing to fetch the address
                // list or a non-socket exception from AddSocket, skips the remaining addresses and
                // is only logged.
                Log($"Error discovering controllers: {ex}");
            }
        }

        /// <summary>
        /// Binds one UDP socket to the discovery port on the given local address and joins the
        /// group when needed. The socket reaches _mcastSockets only after the bind and join
        /// succeed. The method is unsafe because the native call below takes a pointer to a local
        /// int.
        /// </summary>
        private static unsafe void AddSocket(IPAddress ip)
        {
            // Create a new Multicast UDP socket.
            var mCastSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            // NOTE: Cannot use SocketOptionName.ReuseAddress and SocketOptionName.ReuseAddress for UDP sockets on Linux.
            //       Ref: https://docs.microsoft.com/en-us/dotnet/api/system.net.sockets.socketoptionname?view=net-5.0#remarks
            mCastSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // SO_REUSEADDR is set with a native setsockopt call, using the raw level and
                // option numbers and the int value 1.
                const int solSocket = 1; /* /usr/include/i386-linux-gnu/bits/socket.h */
                const int soReuseAddr = 2; /* /usr/include/asm-generic/socket.h */
                var reuseAddr = 1;
                Native.setsockopt(mCastSocket.Handle.ToInt32(), solSocket, soReuseAddr, &reuseAddr, sizeof(int));
                    //Allow multiple sockets to use the same PORT number
            }

            //Dual socket assignment, bind client to local IP (ip) and server address (multicastIp) - receive messages send to server addres plus local assigned address
            var localEndPoint = new IPEndPoint(ip, _mcastPort);
            mCastSocket.Bind(localEndPoint);
            // A unicast discovery address (DISCOVERY_GROUP on one machine) is received without joining a group.
            if (_mcastAddress.GetAddressBytes()[0] >= 224)
                mCastSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership,
                    new MulticastOption(_mcastAddress, ip));

            _mcastSockets.Add(mCastSocket);
        }
    }

    /// <summary>
    /// One discovered controller. ProcessCommand and StartMulticast replace the whole object on
    /// every update rather than mutating it, carrying ConnectionAttempts and ProjectController
    /// forward.
    /// </summary>
    public class ControllerInfo
    {
        public int Priority { get; set; }
        public int ConnectionAttempts { get; set; }
        public DateTime? DiscoveredUtc { get; set; }
        public bool ProjectController { get; set; }
        public string Version { get; set; }
    }
}
