using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Stubs;
using Stubs.Backend;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.OperationContext;
using Xunit;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos;
using Program = Veltelio.IndoorPositioning.Program;

namespace Veltelio.Tests
{
    /// <summary>
    /// The host as its own process against the Unity and Smux stand-ins and the stand-in backend,
    /// with its telnet console open. Room 101's beacon is a door-control beacon; Tracker Anna is
    /// placed in Room 101. The backend's port is fixed (9988), so each host gets a loopback address
    /// of its own for it.
    /// </summary>
    internal sealed class DoorHost : IAsyncDisposable
    {
        public const string Key = "door-test-key";
        public const string Password = "open-sesame";
        public const string Gateway = "A1B2C3D4E500";
        public const int DoorThreshold = -70;
        /// <summary>DOORCONTROL_THRESHOLD_MODIFICATION_1039: Tracker Anna is a device of type 1039 (tracker).</summary>
        public const int TrackerOffset = 5;
        public const string StaleDevice = "A1B2C3D4E5F9";
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);

        private UnityStandIn _unity;
        private string _dir;

        public SmuxStandIn Smux { get; private set; }

        public BackendServer Backend { get; private set; }
        public IPAddress BackendAddress { get; private set; }
        public HostProcess Host { get; private set; }
        public int TelnetPort { get; private set; }

        public static async Task<DoorHost> StartAsync()
        {
            // This process's own timers (the object pools' cleanup) run in an operation scope, which
            // needs a provider; without one the first cleanup, a minute in, ends the process.
            OperationContext.Init(new AsyncLocalOperationContextProvider("DoorTelnetTests"));
            var door = new DoorHost();
            var dir = door._dir = HostSetup.NewDirectory();
            door.Smux = new SmuxStandIn(HostSetup.TokenId);
            door.Smux.Start();
            door._unity = await UnityStandIn.StartAsync(HostSetup.WriteStore(dir, door.Smux.Port, store =>
                store.Projects[0].Devices.Single(d => d.Serial == HostSetup.BeaconRoom101).DoorControl =
                    new DoorControlConfig { IsEnabled = true, SignalThreshold = DoorThreshold }));

            door.BackendAddress = StartBackend(door);
            var settings = HostSetup.Settings(door._unity);
            settings["BELRETOR_HOSTNAME"] = door.BackendAddress.ToString();
            settings["BELRETOR_KEY"] = Key;
            settings["TELNET_PASSWORD"] = Password;
            settings["DOORCONTROL_THRESHOLD_MODIFICATION_1039"] = TrackerOffset.ToString();
            door.Host = new HostProcess(dir, settings);
            Assert.True(await door.Host.WaitForLineAsync(l => l.Contains("Telnet console listening"), Wait), door.Host.Output);
            // The console listens on a free port (TELNET_PORT 0) and logs it: "... listening on 0.0.0.0:<port>".
            var listening = door.Host.Output.Split('\n').First(l => l.Contains("Telnet console listening"));
            door.TelnetPort = int.Parse(listening.Substring(listening.LastIndexOf(':') + 1));
            return door;
        }

        private static IPAddress StartBackend(DoorHost door)
        {
            var store = new BackendStore { Key = Key, ServerVersion = "door test" };
            var gateway = Id(Gateway);
            store.Gateways.Add(new StoredGateway { Id = gateway, ApiVersion = "2.4.0" });
            foreach (var beacon in new[] { HostSetup.BeaconRoom101, HostSetup.BeaconRoom102, "A1B2C3D4E503" })
                store.Beacons.Add(new StoredDevice { Id = Id(beacon), ParentId = gateway, GatewayId = gateway, BatteryLevel = 90, Mode = 2, Firmware = "5.1.0", Hardware = "R2", ScanWindow = 50 });
            store.Devices.Add(new StoredDevice { Id = Id(HostSetup.Tracker), ParentId = Id(HostSetup.BeaconRoom101), GatewayId = gateway, BatteryLevel = 80, ModelNumber = 7, Mode = 5, Firmware = "3.2.1", Hardware = "T1" });
            // An entry the door should not hold: a device that is not placed at it.
            store.RelayEntries.Add(new StoredRelayEntry { RelayId = Id(HostSetup.BeaconRoom101), EntryId = Id(StaleDevice), SignalRadius = -60, OnEnterAction = 0x40 });

            var random = new Random();
            for (var attempt = 0; ; attempt++)
            {
                var address = new IPAddress(new byte[] { 127, (byte)random.Next(1, 255), (byte)random.Next(0, 256), (byte)random.Next(1, 255) });
                try
                {
                    door.Backend = new BackendServer(store);
                    door.Backend.Start(9988, address);
                    return address;
                }
                catch (SocketException) when (attempt < 10)
                {
                    door.Backend.Dispose();
                }
            }
        }

        public static ulong Id(string mac) => Convert.ToUInt64(mac, 16);

        /// <summary>
        /// Polls a condition (on the stand-in backend's store, which its sessions change meanwhile,
        /// or on the console) until it holds or the wait runs out.
        /// </summary>
        public static async Task<bool> UntilAsync(Func<Task<bool>> condition)
        {
            var until = DateTime.UtcNow + Wait;
            while (DateTime.UtcNow < until)
            {
                try
                {
                    if (await condition())
                        return true;
                }
                catch (InvalidOperationException)
                {
                }

                await Task.Delay(100);
            }

            return false;
        }

        public static Task<bool> UntilAsync(Func<bool> condition) => UntilAsync(() => Task.FromResult(condition()));

        public async ValueTask DisposeAsync()
        {
            Host?.Dispose();
            Backend?.Dispose();
            await _unity.DisposeAsync();
            Directory.Delete(_dir, true);
            Smux.Dispose();
        }
    }

    /// <summary>
    /// A raw-mode telnet client on the host's console: lines out, text in up to the next prompt.
    /// </summary>
    internal sealed class ConsoleSession : IDisposable
    {
        private readonly TcpClient _tcp = new TcpClient();
        private readonly StringBuilder _received = new StringBuilder();
        private NetworkStream _stream;
        private int _read;

        public static async Task<ConsoleSession> OpenAsync(int port)
        {
            var session = new ConsoleSession();
            await session._tcp.ConnectAsync(IPAddress.Loopback, port);
            session._stream = session._tcp.GetStream();
            return session;
        }

        /// <summary>
        /// Everything received since the last call, once it holds the marker.
        /// </summary>
        public async Task<string> ReadUntilAsync(string marker)
        {
            var buffer = new byte[4096];
            using var timeout = new CancellationTokenSource(DoorHost.Wait);
            while (_received.ToString().IndexOf(marker, _read, StringComparison.Ordinal) < 0)
            {
                var count = await _stream.ReadAsync(buffer, timeout.Token);
                if (count == 0)
                    break;
                _received.Append(Encoding.UTF8.GetString(buffer, 0, count));
            }

            var text = _received.ToString();
            var end = text.IndexOf(marker, _read, StringComparison.Ordinal);
            end = end < 0 ? text.Length : end + marker.Length;
            var answer = text.Substring(_read, end - _read);
            _read = end;
            return answer;
        }

        public async Task SendAsync(string line)
        {
            var bytes = Encoding.UTF8.GetBytes(line + "\r\n");
            await _stream.WriteAsync(bytes);
        }

        public async Task<string> LoginAsync(string password)
        {
            await ReadUntilAsync("Password: ");
            await SendAsync(password);
            return await ReadUntilAsync("IPS> ");
        }

        public async Task<string> CommandAsync(string command)
        {
            await SendAsync(command);
            return await ReadUntilAsync("IPS> ");
        }

        public void Dispose() => _tcp.Dispose();
    }

    [Collection("Host")] // the started hosts share the receivers' fixed ports with the fixture's host
    public class DoorTelnetTests
    {
        private static readonly string DoorEntry = $"Device: {HostSetup.Tracker} (Tracker Anna) => IN SYNC (OK)";

        private static bool HasDoorEntry(BackendStore store) => store.RelayEntries.Any(e =>
            e.RelayId == DoorHost.Id(HostSetup.BeaconRoom101) && e.EntryId == DoorHost.Id(HostSetup.Tracker)
            && e.SignalRadius == DoorHost.DoorThreshold + DoorHost.TrackerOffset && e.OnEnterAction == 0x40 && e.OnLeaveAction == 0);

        [Fact]
        public async Task TheLinkConnectsWithTheKey_ComesBackAfterTheBackendWasGone_AndBackendSignalsAndButtonsReachTheEngine()
        {
            await using var door = await DoorHost.StartAsync();
            // Its first door sync is done too: a call in flight when the link drops holds the
            // command queue until the request timeout (120 s).
            Assert.True(await DoorHost.UntilAsync(() => door.Backend.ConnectedSessions == 1 && HasDoorEntry(door.Backend.Store)), door.Host.Output);
            using var console = await ConsoleSession.OpenAsync(door.TelnetPort);
            await console.LoginAsync(DoorHost.Password);
            Assert.True(await DoorHost.UntilAsync(async () => (await console.CommandAsync("HEALTH")).Contains("BelreTor:healthy")), door.Host.Output);

            // The backend goes away: the link is reported down, and is built again when it is back.
            door.Backend.Stop();
            Assert.True(await DoorHost.UntilAsync(async () => (await console.CommandAsync("HEALTH")).Contains("BelreTor:unhealthy")), door.Host.Output);
            door.Backend.Start(9988, door.BackendAddress);
            Assert.True(await DoorHost.UntilAsync(() => door.Backend.ConnectedSessions == 1), door.Host.Output);
            Assert.True(await DoorHost.UntilAsync(async () => (await console.CommandAsync("HEALTH")).Contains("BelreTor:healthy")), door.Host.Output);

            // The new connection is subscribed again: the tracker's reading of Room 101's beacon
            // places it there, and a button press raises its alarm, reported to telemetry.
            Assert.Contains("LAST VALID ZONE: <NONE>", await console.CommandAsync($"REPORT {HostSetup.Tracker}"));
            Assert.True(await DoorHost.UntilAsync(() => door.Backend.Push(ClientMessageId.DEVICE_SIGNAL_UPDATED,
                (ushort)SubscriptionEventType.DeviceSignalUpdated,
                new SignalUpdated(DoorHost.Id(HostSetup.Tracker), DoorHost.Id(HostSetup.BeaconRoom101), -55, 37)) == 1));
            Assert.True(await DoorHost.UntilAsync(async () =>
                (await console.CommandAsync($"REPORT {HostSetup.Tracker}")).Contains("LAST VALID ZONE: Room 101")), door.Host.Output);
            DeviceRequests.ReportButton(door.Backend, DoorHost.Id(HostSetup.Tracker), 1);
            Assert.NotNull(await door.Smux.WaitForAsync(r => HostSetup.IsTelemetry(r, "IpsEvent")
                && r.Json.Contains("\"EventType\":\"PatientSignal\"") && r.Json.Contains("\"EventState\":\"On\""), DoorHost.Wait));

            // The backend drops the link, which comes back by itself: HEALTH tells of this drop, and
            // the alarm the backend holds by now is read again (the engine takes the press once more).
            var health = await console.CommandAsync("HEALTH");
            int Pressed() => door.Host.Output.Split('\n').Count(l => l.Contains($"({HostSetup.Tracker}): EmergencyPressed"));
            var pressed = Pressed();
            DeviceRequests.RaiseAlarm(door.Backend, DoorHost.Id(HostSetup.Tracker));
            door.Backend.DropConnections();
            Assert.True(await DoorHost.UntilAsync(async () => await console.CommandAsync("HEALTH") is var now
                && now.Contains("BelreTor link lost at") && now != health), door.Host.Output);
            Assert.True(await DoorHost.UntilAsync(() => Pressed() > pressed), door.Host.Output);
        }

        [Fact]
        public async Task ADoorOpensForTheTrackerPlacedAtIt_ItsRelayEntryIsWritten_AndAForcedSyncRestoresALostEntry()
        {
            await using var door = await DoorHost.StartAsync();
            Assert.True(await DoorHost.UntilAsync(() => HasDoorEntry(door.Backend.Store) && door.Backend.Store.RelayEntries.Count == 1), door.Host.Output);

            using var console = await ConsoleSession.OpenAsync(door.TelnetPort);
            await console.LoginAsync(DoorHost.Password);
            Assert.Contains(DoorEntry, await console.CommandAsync("DOOR_STATUS"));

            // The relay lost its entry: door control holds what it last read until a forced sync
            // reads the relay again and writes the entry back.
            door.Backend.Store.RelayEntries.Clear();
            Assert.Contains($"Sync {HostSetup.BeaconRoom101} initiated", await console.CommandAsync($"DOOR_FORCE_SYNC {HostSetup.BeaconRoom101}"));
            Assert.True(await DoorHost.UntilAsync(() => HasDoorEntry(door.Backend.Store)), door.Host.Output);
        }

        [Fact]
        public async Task TheConsoleRefusesAWrongPassword_ThenAnswersOneCommandOfEachGroup()
        {
            await using var door = await DoorHost.StartAsync();
            Assert.True(await DoorHost.UntilAsync(() => HasDoorEntry(door.Backend.Store)), door.Host.Output);

            // Three wrong passwords end the session.
            using (var refused = await ConsoleSession.OpenAsync(door.TelnetPort))
            {
                for (var i = 0; i < 3; i++)
                {
                    await refused.ReadUntilAsync("Password: ");
                    await refused.SendAsync("not-the-password");
                }

                Assert.Contains("Please go away.", await refused.ReadUntilAsync("<closed>"));
            }

            using var console = await ConsoleSession.OpenAsync(door.TelnetPort);
            await console.ReadUntilAsync("Password: ");
            await console.SendAsync("not-the-password");
            Assert.Contains("ACCESS DENIED!", await console.ReadUntilAsync("Password: "));
            await console.SendAsync(DoorHost.Password);
            Assert.Contains("WELCOME", await console.ReadUntilAsync("IPS> "));

            Assert.Contains("TELNET COMMANDS", await console.CommandAsync("HELP"));
            Assert.Contains("TelnetPassword = ***", await console.CommandAsync("CONFIG"));
            var forest = await console.CommandAsync("FOREST");
            Assert.Contains($"Gateway Id: {DoorHost.Gateway}", forest);
            Assert.Contains($"Device Id: {HostSetup.Tracker}", forest);
            Assert.Contains("BelreTor:healthy", await console.CommandAsync("HEALTH"));
            Assert.Contains($"RelayEntryIdentifier: {HostSetup.Tracker} Device: {HostSetup.Tracker} (Tracker Anna)",
                await console.CommandAsync($"RELAY_ENTRIES {HostSetup.BeaconRoom101}"));
            Assert.Contains("Antenna was set to External", await console.CommandAsync($"SET_BEACON_ANTENNA {HostSetup.BeaconRoom102} External"));
            Assert.Contains("Antenna is set to External", await console.CommandAsync($"GET_BEACON_ANTENNA {HostSetup.BeaconRoom102}"));
            Assert.Contains("NAME: Tracker Anna", await console.CommandAsync($"REPORT {HostSetup.Tracker}"));
            Assert.Contains($"\"IPSDeviceId\": \"{HostSetup.Tracker}\"", await console.CommandAsync("GETDEVICESINFO"));
            var info = await console.CommandAsync($"GETDEVICEINFO {HostSetup.Tracker}"); // no properties yet
            Assert.Contains("Properties:", info);
            Assert.DoesNotContain("ERROR", info);
            Assert.Contains("Result: Success", await console.CommandAsync($"SETDEVICEPROPERTY 0120 AQID {HostSetup.Tracker}"));
            Assert.Contains("Value: 'AQID'", await console.CommandAsync($"READDEVICEPROPERTY 0120 {HostSetup.Tracker}"));
            Assert.Contains("ERROR: ReadDeviceProperty failed", await console.CommandAsync($"READDEVICEPROPERTY 0999 {HostSetup.Tracker}"));
            Assert.Contains("No device connected", await console.CommandAsync("CLIMAXCONNECTIONS"));
            // Mistyped commands are answered, and the session goes on.
            Assert.Contains("Wrong number of arguments", await console.CommandAsync("CLIMAX_TCP"));
            Assert.Contains("Failed SetBeaconScanWindow", await console.CommandAsync($"SET_BEACON_WINDOW {HostSetup.BeaconRoom102} wide"));
            var groups = await console.CommandAsync("DOOR_GROUPS");
            Assert.Contains("----- GROUP 1-----", groups);
            Assert.Contains($"{HostSetup.Tracker} (Tracker Anna)", groups);
        }
    }
}
