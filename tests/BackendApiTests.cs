using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Client;
using Belretor.RENTEVAN.API.Client.AlarmCounter;
using Belretor.RENTEVAN.API.Client.Alarms;
using Belretor.RENTEVAN.API.Client.Beacons;
using Belretor.RENTEVAN.API.Client.Beacons.Disconnect;
using Belretor.RENTEVAN.API.Client.Beacons.Relay;
using Belretor.RENTEVAN.API.Client.Devices;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Client.Devices.DevicePriority;
using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow;
using Belretor.RENTEVAN.API.Client.Devices.Lights;
using Belretor.RENTEVAN.API.Client.Devices.Profiles;
using Belretor.RENTEVAN.API.Client.Devices.Usage;
using Belretor.RENTEVAN.API.Client.Gateways;
using Belretor.RENTEVAN.API.Client.Messages;
using Belretor.RENTEVAN.API.Client.NetworkTree;
using Belretor.RENTEVAN.API.Client.RiserTrackers;
using Belretor.RENTEVAN.API.Client.Sensors.Gpio;
using Belretor.RENTEVAN.API.Client.Sensors.Humidity;
using Belretor.RENTEVAN.API.Client.Sensors.Pressure;
using Belretor.RENTEVAN.API.Client.Sensors.Temperature;
using Belretor.RENTEVAN.API.Client.Zones;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Authentication;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Identifiers;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.Serialization.Protobuf;
using ProtoBuf;
using Stubs.Backend;
using Xunit;
using DeviceMode = Belretor.RENTEVAN.API.Client.Devices.DeviceMode.DeviceMode;

namespace Veltelio.Tests
{
    /// <summary>
    /// The ConnectionExtensions calls against the stand-in backend loaded with
    /// stubs/backend-store.json; each covers a request, its answer and one event of its group.
    /// </summary>
    public class BackendApiTests : IDisposable
    {
        /// <summary>
        /// Every subscription and event wait is bounded by this, so a missing answer or event fails
        /// the test instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        /// <summary>
        /// These ids have to match entries in backend-store.json: the network tree test expects
        /// Relay under Gateway with Beacon2 and Tag as its children.
        /// </summary>
        private static readonly DeviceId Gateway = new DeviceId(1), Relay = new DeviceId(256), Beacon2 = new DeviceId(257);
        /// <summary>
        /// Unknown has neither a device nor an alarm in the store, so lookups for it exercise the
        /// not-found answers.
        /// </summary>
        private static readonly DeviceId Tag = new DeviceId(40961), Tag2 = new DeviceId(40962), Unknown = new DeviceId(0xDEAD);
        private readonly BackendServer _server;
        private readonly IBackendConnection _connection;

        public BackendApiTests()
        {
            // The store file is read from the output directory, so backend-store.json has to be
            // copied there on build.
            var store = BackendStore.Load(Path.Combine(AppContext.BaseDirectory, "backend-store.json"));
            _server = new BackendServer(store);
            // After starting with 0, the connection is built from _server.Port rather than a fixed
            // number, so it uses whatever port the server ended up on.
            _server.Start(0);
            // The token is the store's own key, so authentication passes; one connect attempt
            // keeps a failed connect from retrying through the whole run.
            _connection = BackendConnection.Create(new IPEndPoint(IPAddress.Loopback, _server.Port), new StringToken(store.Key),
                ConnectionSettings.CreateBuilder().LimitConnectAttemptsTo(1).Build());
            // Task.Wait with a timeout returns false instead of throwing, so a connect that never
            // completes shows up as a failure at the first request.
            _connection.Connect().Wait(Wait);
        }

        public void Dispose()
        {
            // The connection is disposed before the server it talks to.
            _connection.Dispose();
            _server.Dispose();
        }

        /// <summary>
        /// Subscribes to TEvent; the task completes with the first event that matches.
        /// </summary>
        private async Task<Task<TEvent>> Next<TEvent>(Func<TEvent, bool> match = null) where TEvent : IEvent
        {
            // TrySetResult is used because the handler can fire for several events; only the first
            // match completes the task and later ones are ignored.
            var received = new TaskCompletionSource<TEvent>();
            // The subscription is awaited before returning, so an event caused by the next request
            // cannot be missed. This is why every test calls Next before sending the request that
            // raises the event.
            await _connection.SubscribeTo<TEvent>((e, s) =>
            {
                if (match == null || match(e))
                    received.TrySetResult(e);
            }).WaitAsync(Wait);
            // The inner task is returned unawaited; its timeout starts here, so the request and
            // its event together must arrive within Wait.
            return received.Task.WaitAsync(Wait);
        }

        [Fact]
        public async Task Alarms_are_read_found_cleared_and_counted()
        {
            // Subscribed before ClearAlarm, so the AlarmCleared it causes is caught.
            var cleared = await Next<AlarmCleared>();

            Assert.True((await _connection.GetAlarm(Tag)).Raised);
            Assert.Equal(2, (await _connection.GetAlarms()).Length);
            // Only Tag's alarm is raised in the store, so the status filter returns just that one
            // of the two alarms.
            Assert.Equal(new[] { Tag }, (await _connection.FindAlarms(new AlarmQueryBuilder().WithStatus(true))).Select(a => a.DeviceId));
            Assert.Equal(AlarmClearResult.RequestStatus.Success, (await _connection.ClearAlarm(Tag)).Status);

            // The clear shows up both as the event and in the alarm state read afterwards.
            Assert.Equal(Tag, (await cleared).DeviceId);
            Assert.False((await _connection.GetAlarm(Tag)).Raised);
            // Tag2's alarm is not raised, so a force clear reports AlreadyCleared rather than
            // Success.
            Assert.Equal(AlarmForceClearResult.RequestStatus.AlreadyCleared, (await _connection.ForceClearAlarm(Tag2)).Status);
            Assert.Equal(2, (await _connection.GetAlarmCounter(Tag, "falls")).Value);
        }

        [Fact]
        public async Task Unknown_ids_get_the_answers_for_a_missing_item()
        {
            // An unknown id answers with null rather than an exception.
            Assert.Null(await _connection.GetAlarm(Unknown));
            Assert.Null(await _connection.GetDevice(Unknown));
        }

        [Fact]
        public async Task Beacons_are_read_found_and_their_devices_disconnected()
        {
            var disconnected = await Next<DevicesDisconnected>();

            Assert.Equal(90, (await _connection.GetBeacon(Relay)).BatteryLevel);
            Assert.Equal(2, (await _connection.GetBeacons()).Length);
            // Relay's battery level is 90, so a maximum of 50 leaves only Beacon2.
            Assert.Equal(new[] { Beacon2 }, (await _connection.FindBeacons(new BeaconQueryBuilder().WithMaxBatteryLevel(50))).Select(b => b.Id));
            Assert.Equal(DisconnectDevicesResponse.ResultCode.Success, (await _connection.DisconnectDevices(Relay)).Result);

            Assert.Equal(Relay, (await disconnected).BeaconId);
            // Once Relay's devices are disconnected, Tag is gone from the network nodes as well.
            Assert.DoesNotContain(Tag, (await _connection.GetNetworkNodes()).Select(n => n.Id));
        }

        [Fact]
        public async Task Relay_entries_are_added_listed_removed_and_the_state_set()
        {
            var added = await Next<RelayEntryAdded>();

            var add = await _connection.AddDeviceRelayEntry(Relay, Tag2, -70, 2, TimeSpan.FromSeconds(1), RelayState.Relay1, TimeSpan.FromSeconds(3), RelayState.None);
            Assert.Equal(StatusCode.Success, add.Status);
            // The event identifies the entry by the device id as a number: Tag2 gives 40962.
            Assert.Equal(Tag2.ToULong(), (await added).RelayEntryIdentifier);

            var entries = await _connection.RequestRelayEntries(Relay, RelayEntryType.Device);
            // Sorted because the test does not fix the order the server lists the entries in;
            // after the add, both Tag and Tag2 are listed.
            Assert.Equal(new[] { Tag.ToULong(), Tag2.ToULong() }, entries.Entries.Select(e => e.RelayEntryIdentifier).OrderBy(i => i));
            Assert.Equal(StatusCode.Success, (await _connection.RemoveRelayEntry(Relay, RelayEntryType.Device, Tag.ToULong())).Status);
            // Removing Tag's entry leaves only Tag2's.
            Assert.Single((await _connection.RequestRelayEntries(Relay)).Entries);
            // The relay state is a flag set, so both relays are switched in one request.
            Assert.True((await _connection.SetRelayState(Relay, RelayState.Relay1 | RelayState.Relay2)).Success);
        }

        [Fact]
        public async Task Devices_are_read_found_and_switched()
        {
            var modeUpdated = await Next<DeviceModeUpdated>();

            Assert.Equal("3.2.1", (await _connection.GetDevice(Tag)).FirmwareVersion);
            Assert.Equal(3, (await _connection.GetDevices()).Length);
            // Both filters have to hold; of the three devices only Tag2 matches both.
            Assert.Equal(new[] { Tag2 }, (await _connection.FindDevices(new DeviceQueryBuilder().WithMaxBatteryLevel(20).WithModelNumber(7))).Select(d => d.Id));
            Assert.True((await _connection.SwitchDeviceMode(Tag, DeviceMode.Storage)).Success);
            // The new mode appears both in the event and in the device read afterwards.
            Assert.Equal(DeviceMode.Storage, (await modeUpdated).DeviceMode);
            Assert.Equal(DeviceMode.Storage, (await _connection.GetDevice(Tag)).Mode);

            Assert.True((await _connection.SetDevicePriority(Tag2, true)).Success);
            Assert.True((await _connection.GetDevicePriority(Tag2)).Priority);
            Assert.True((await _connection.GetDeviceUsage(Tag)).InUse);
            Assert.Equal(3, (await _connection.GetDeviceUsages()).Length);
            // The profile id written here is read back on the next line.
            Assert.True((await _connection.SetDeviceProfile(Tag2, 5, new byte[] { 9 })).Success);
            Assert.Equal(5, (await _connection.GetDeviceProfile(Tag2)).ProfileId);
            Assert.True((await _connection.SwitchLightOn(Tag, 1, TimeSpan.FromSeconds(2))).Success);
        }

        [Fact]
        public async Task Device_properties_are_read_written_and_reported()
        {
            var property = new Identifier(new byte[] { 0x01, 0x02 });
            // Both subscriptions are made before the write and the read they report.
            var updated = await Next<DevicePropertyUpdated>();
            var readComplete = await Next<ReadDevicePropertyComplete>();

            // The store value of property 01 02 is 00 01 before the write.
            Assert.Equal(new byte[] { 0x00, 0x01 }, (await _connection.GetDeviceProperty(Tag, property)).Property.Value);
            Assert.Equal(2, (await _connection.GetDeviceProperties(Tag)).Properties.Length);
            Assert.Equal(WriteDevicePropertyResponse.RequestStatus.Success, (await _connection.WriteDeviceProperty(Tag, property, MtMessagePriority.High, new byte[] { 7 })).Status);

            // The write is reported with the written bytes, and the later read returns the same
            // bytes, so the write was kept.
            Assert.Equal(new byte[] { 7 }, (await updated).Value);
            Assert.Equal(ReadDevicePropertyResponse.RequestStatus.Success, (await _connection.ReadDeviceProperty(Tag, property)).Status);
            Assert.Equal(new byte[] { 7 }, (await readComplete).Value);
            // An unknown property id gives a PropertyNotFound status rather than null.
            Assert.Equal(GetDevicePropertyResponse.RequestStatus.PropertyNotFound, (await _connection.GetDeviceProperty(Tag, new Identifier(new byte[] { 9 }))).Status);
        }

        [Fact]
        public async Task Antenna_lock_and_scan_window_are_set_and_read()
        {
            // Both events are subscribed before the setters that raise them.
            var lockUpdated = await Next<LockUpdated>();
            var scanWindowUpdated = await Next<ScanWindowUpdated>();

            Assert.Equal(AntennaType.External, (await _connection.GetAntenna(Beacon2)).AntennaType);
            Assert.True((await _connection.SelectAntenna(Relay, AntennaType.External)).Success);
            // Selecting External on Relay is visible in the next read.
            Assert.Equal(AntennaType.External, (await _connection.GetAntenna(Relay)).AntennaType);
            Assert.True((await _connection.SetLock(Tag, 3, false)).Success);
            Assert.Equal(3, (await lockUpdated).Lock);
            Assert.Equal((byte)3, (await _connection.GetLock(Tag)).Lock);
            Assert.True((await _connection.SetScanWindow(Relay, 80)).Success);
            Assert.Equal(80, (await scanWindowUpdated).WindowSize);
            Assert.Equal((byte)80, (await _connection.GetScanWindow(Relay)).WindowSize);
        }

        [Fact]
        public async Task Messages_are_sent_delivered_and_found()
        {
            // Subscribed before SendMessage so the delivery event is caught.
            var delivered = await Next<MessageDelivered>();

            Assert.True((await _connection.SendMessage(Tag, "Come to desk 3")).Success);
            Assert.Equal(Tag, (await delivered).DeviceId);
            var message = await _connection.GetMessage(Tag);
            Assert.Equal("Come to desk 3", message.Text);
            // The message read back carries both the sent text and the Delivered status.
            Assert.Equal(MessageStatus.Delivered, message.Status);
            Assert.Equal(2, (await _connection.GetMessages()).Length);
            // Filtering on Tag2 leaves only its message out of the two.
            Assert.Equal(new[] { Tag2 }, (await _connection.FindMessages(new MessageQueryBuilder().WithDeviceId(Tag2))).Select(m => m.DeviceId));
        }

        [Fact]
        public async Task The_network_tree_joins_gateways_beacons_and_devices()
        {
            var nodes = await _connection.GetNetworkNodes();

            var relay = nodes.Single(n => n.Id == Relay);
            Assert.Equal(NodeType.Beacon, relay.Type);
            Assert.Equal(Gateway, relay.ParentNodeId);
            // Children are sorted numerically: Beacon2 (257) comes before Tag (40961).
            Assert.Equal(new[] { Beacon2, Tag }, relay.ChildNodes.OrderBy(c => c.ToULong()));
            var extended = await _connection.GetNetworkNodesExtended();
            // The extended call covers the same nodes as the plain one.
            Assert.Equal(nodes.Length, extended.Nodes.Length);
        }

        [Fact]
        public async Task Riser_mode_and_g_count()
        {
            // Subscribed first: the g-count result arrives as an event, not in the response.
            var gCount = await Next<RiserGCountUpdated>();

            Assert.True((await _connection.UpdateRiserMode(Tag, RiserModes.Wet)).Success);
            // Success only acknowledges the request; the count comes through the event.
            Assert.True((await _connection.GetRiserGCount(Tag, 4)).Success);
            var counted = await gCount;
            // The event echoes the requested threshold of 4.
            Assert.Equal(4, counted.Threshold);
            Assert.Equal(3, counted.AccelerationCount);
        }

        [Fact]
        public async Task Sensor_readings_and_gpio()
        {
            var temperature = await Next<TemperatureReadingUpdated>();

            Assert.Equal(21.5f, (await _connection.GetTemperatureReading(Tag)).Temperature);
            Assert.Equal(44f, (await _connection.GetHumidityReading(Tag)).Humidity);
            Assert.Equal(101325, (await _connection.GetPressureReading(Tag)).Pressure);
            // The server pushes a temperature for Tag2 on its own; 19.25 and 21.5 are exact binary
            // fractions, so comparing them as floats is exact.
            InfoRequests.ReportReading(_server, Tag2.ToULong(), "temperature", 19.25);
            Assert.Equal(19.25f, (await temperature).Temperature);
            Assert.Equal(2, (await _connection.GetTemperatureReadings()).Length);
            Assert.Single(await _connection.GetHumidityReadings());
            Assert.Single(await _connection.GetPressureReadings());

            Assert.Equal(GpioLevel.High, (await _connection.GetGpioLevel(Tag, 0)).Value);
            // Array position is the pin number: pin 0 is left Unchanged and keeps Pullup, pin 1
            // becomes PullupWithAlarm.
            Assert.True((await _connection.SetGpio(Tag, new[] { GpioPinConfig.Unchanged, GpioPinConfig.PullupWithAlarm })).Success);
            Assert.Equal(GpioPinConfig.PullupWithAlarm, (await _connection.GetGpioConfig(Tag, 1)).Value);
            Assert.Equal(GpioPinConfig.Pullup, (await _connection.GetGpioConfig(Tag, 0)).Value);
        }

        [Fact]
        public async Task Zones_are_created_renamed_filled_found_and_removed()
        {
            var created = await _connection.CreateZone("Ward B");
            Assert.True(created.Success);
            var serializer = new ProtobufSerializer();
            // Serializing the flat contract and reading it as
            // ClientZoneDtos.CreateOperationCompleted checks that the client type reads fields 1,
            // 2 and 3 from the wire.
            var flat = serializer.Deserialize<ClientZoneDtos.CreateOperationCompleted>(serializer.Serialize(new FlatCreateOperationCompleted { Status = 1, Error = "taken", Id = created.Id }));
            Assert.Equal((1, "taken", created.Id), (flat.Status, flat.Error, flat.Id));
            Assert.True((await _connection.RenameZone(created.Id, "Ward C")).Success);
            Assert.True((await _connection.AddZoneBeacon(created.Id, Beacon2, -65)).Success);
            // The radius is set to -65 and then updated to -55; GetZone has to show the latest
            // value.
            Assert.True((await _connection.UpdateZoneBeacon(created.Id, Beacon2, -55)).Success);

            var zone = await _connection.GetZone(created.Id);
            Assert.Equal("Ward C", zone.Name);
            Assert.Equal(-55, zone.Beacons.Single().SignalRadius);
            Assert.Equal(new[] { created.Id }, (await _connection.FindZones(new ZoneQueryBuilder().WithName("Ward C"))).Select(z => z.Id));
            Assert.True((await _connection.RemoveZoneBeacon(created.Id, Beacon2)).Success);
            Assert.True((await _connection.RemoveZone(created.Id)).Success);
            // After the created zone is removed, only the store's one zone remains.
            Assert.Single(await _connection.GetZones());
        }

        /// <summary>
        /// The zone-creation answer as one flat message: Status 1, Error 2, Id 3.
        /// </summary>
        [ProtoContract]
        public class FlatCreateOperationCompleted
        {
            /// <summary>
            /// Field numbers 1, 2 and 3 have to stay as they are for the check against the client
            /// type to mean anything.
            /// </summary>
            [ProtoMember(1)] public byte Status;
            [ProtoMember(2)] public string Error;
            [ProtoMember(3)] public Guid Id;
        }

        [Fact]
        public async Task Gateway_api_version_and_gateway_events()
        {
            // Subscribed before the server marks the gateway as down.
            var gatewayDown = await Next<GatewayDisconnected>();

            Assert.Equal("2.4.0", (await _connection.GetApiVersion(Gateway)).ApiVersion);
            // The server flips the gateway to disconnected itself, which raises the event and
            // makes GetApiVersion answer NotConnected.
            InfoRequests.SetGatewayConnected(_server, Gateway.ToULong(), false);
            Assert.Equal(Gateway, (await gatewayDown).GatewayId);
            Assert.Equal(GetApiVersionResponse.ResultCode.NotConnected, (await _connection.GetApiVersion(Gateway)).Result);
        }
    }
}
