// The stand-in backend's answers about messages, the network tree, riser trackers, sensors, zones
// and gateways, computed from the BackendStore. Changes a request makes, and
// readings or gateway state a device reports (ReportReading, SetGatewayConnected), are kept in
// the store and announced to the subscriptions.
using System;
using System.Linq;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.Protocol.Core.Dto;

namespace Stubs.Backend
{
    /// <summary>
    /// Register binds a handler to each listed client message id; each handler decodes its request
    /// with server.Read, reads or changes the shared BackendStore, and answers either with
    /// server.Reply or with DeviceRequests.Completed carrying a status byte and text. Message,
    /// riser, GPIO set and gateway version requests answer status 2 with no data when the target
    /// device or gateway is missing or not connected, so a test must connect it first. A message
    /// send keeps only the newest message per device and pushes both the sent and the delivered
    /// event before its completion reply. The network tree lists only connected gateways, beacons
    /// and devices, and finds each node's children by matching their parent ids. ReportReading and
    /// SetGatewayConnected create a missing reading or gateway entry on first use under a lock on
    /// the store, then push the matching update event.
    /// </summary>
    public static class InfoRequests
    {
        private const byte Success = 0, NotFound = 1, NoRoute = 2;
        private const byte NodeGateway = 0, NodeBeacon = 1, NodeDevice = 2;
        private const byte GpioUnchanged = 8;

        public static void Register(BackendServer server)
        {
            var store = server.Store;

            // messages: the latest message to each device.
            server.Handle(ClientMessageId.MESSAGE_SEND, (s, r) =>
            {
                var request = server.Read<ClientMessageDtos.SendMessage>(r);
                if (store.Device(request.DeviceId)?.Connected != true)
                    return DeviceRequests.Completed(server, r, ClientMessageId.MESSAGE_SEND_COMPLETED, NoRoute, "No route to the device.");

                store.Messages.RemoveAll(m => m.DeviceId == request.DeviceId);
                var message = new StoredMessage { DeviceId = request.DeviceId, Text = request.Text, Status = 0, SentTime = DateTime.UtcNow };
                store.Messages.Add(message);
                server.Push(ClientMessageId.MESSAGE_SENT, SubscriptionEventType.MessageSent, new ClientMessageDtos.MessageSent(message.DeviceId, message.Text));
                message.Status = 1;
                message.DeliveredTime = DateTime.UtcNow;
                server.Push(ClientMessageId.MESSAGE_DELIVERED, SubscriptionEventType.MessageDelivered, new ClientMessageDtos.MessageDelivered(message.DeviceId));
                return DeviceRequests.Completed(server, r, ClientMessageId.MESSAGE_SEND_COMPLETED, Success, null);
            });
            server.Handle(ClientMessageId.MESSAGE_GET, (s, r) =>
            {
                var deviceId = server.Read<ClientMessageDtos.Get>(r).DeviceId;
                return server.Reply(r, ClientMessageId.MESSAGE_GET_COMPLETED, new ClientMessageDtos.GetCompleted(MessageDto(store.Messages.FirstOrDefault(m => m.DeviceId == deviceId))));
            });
            server.Handle(ClientMessageId.MESSAGE_GET_ALL, (s, r) => server.Reply(r, ClientMessageId.MESSAGE_GET_ALL_COMPLETED,
                new ClientMessageDtos.GetAllCompleted(store.Messages.Select(MessageDto).ToArray())));
            server.Handle(ClientMessageId.MESSAGE_FIND_ALL, (s, r) =>
            {
                var q = server.Read<ClientMessageDtos.FindAll>(r).Query;
                var found = store.Messages.Where(m => q == null || ((q.DeviceId == null || m.DeviceId == q.DeviceId) && (q.State == null || m.Status == q.State)));
                return server.Reply(r, ClientMessageId.MESSAGE_FIND_ALL_COMPLETED, new ClientMessageDtos.FindAllCompleted(found.Select(MessageDto).ToArray()));
            });

            // network tree: gateways, beacons and devices joined by their parents.
            server.Handle(ClientMessageId.NETWORKTREE_GET_NODES, (s, r) => server.Reply(r, ClientMessageId.NETWORKTREE_GET_NODES_COMPLETED, Nodes(store)));
            server.Handle(ClientMessageId.NETWORKTREE_GET_NODES_EXTENDED, (s, r) => server.Reply(r, ClientMessageId.NETWORKTREE_GET_NODES_COMPLETED_EXTENDED,
                new ClientNetworkNodesDtos.GetNetworkNodesExtendedResponse(Nodes(store), Success)));

            // riser trackers
            server.Handle(ClientMessageId.RISER_MODE_UPDATE, (s, r) =>
            {
                var request = server.Read<ClientRiserTrackerDtos.UpdateRiserMode>(r);
                var device = store.Device(request.DeviceId);
                if (device?.Connected != true)
                    return DeviceRequests.Completed(server, r, ClientMessageId.RISER_MODE_UPDATE_COMPLETED, NoRoute, "No route to the device.");

                device.RiserMode = request.RiserMode;
                server.Push(ClientMessageId.RISER_MODE_UPDATED, SubscriptionEventType.RiserModeUpdated, new ClientRiserTrackerDtos.RiserModeUpdated(device.Id, device.RiserMode));
                return DeviceRequests.Completed(server, r, ClientMessageId.RISER_MODE_UPDATE_COMPLETED, Success, null);
            });
            server.Handle(ClientMessageId.RISER_G_COUNT_GET, (s, r) =>
            {
                var request = server.Read<ClientRiserTrackerDtos.GetRiserGCount>(r);
                var device = store.Device(request.DeviceId);
                if (device?.Connected != true)
                    return DeviceRequests.Completed(server, r, ClientMessageId.RISER_G_COUNT_GET_COMPLETED, NoRoute, "No route to the device.");

                server.Push(ClientMessageId.RISER_G_COUNT_UPDATED, SubscriptionEventType.RiserGCountUpdated,
                    new ClientRiserTrackerDtos.RiserGCountUpdated(device.Id, request.Threshold, device.AccelerationCount));
                return DeviceRequests.Completed(server, r, ClientMessageId.RISER_G_COUNT_GET_COMPLETED, Success, null);
            });

            // sensors
            server.Handle(ClientMessageId.DEVICE_TEMPERATURE_READING_GET, (s, r) => server.Reply(r, ClientMessageId.DEVICE_TEMPERATURE_READING_GET_COMPLETED,
                new ClientSensorDtos.GetTemperatureCompleted(Temperature(store.Reading(server.Read<ClientSensorDtos.GetTemperature>(r).DeviceId, "temperature")))));
            server.Handle(ClientMessageId.DEVICE_TEMPERATURE_READING_GET_ALL, (s, r) => server.Reply(r, ClientMessageId.DEVICE_TEMPERATURE_READING_GET_ALL_COMPLETED,
                new ClientSensorDtos.GetTemperatureAllCompleted(store.Readings.Where(x => x.Kind == "temperature").Select(Temperature).ToArray())));
            server.Handle(ClientMessageId.DEVICE_HUMIDITY_READING_GET, (s, r) => server.Reply(r, ClientMessageId.DEVICE_HUMIDITY_READING_GET_COMPLETED,
                new ClientSensorDtos.GetHumidityCompleted(Humidity(store.Reading(server.Read<ClientSensorDtos.GetHumidity>(r).DeviceId, "humidity")))));
            server.Handle(ClientMessageId.DEVICE_HUMIDITY_READING_GET_ALL, (s, r) => server.Reply(r, ClientMessageId.DEVICE_HUMIDITY_READING_GET_ALL_COMPLETED,
                new ClientSensorDtos.GetHumidityAllCompleted(store.Readings.Where(x => x.Kind == "humidity").Select(Humidity).ToArray())));
            server.Handle(ClientMessageId.DEVICE_PRESSURE_READING_GET, (s, r) => server.Reply(r, ClientMessageId.DEVICE_PRESSURE_READING_GET_COMPLETED,
                new ClientSensorDtos.GetPressureCompleted(Pressure(store.Reading(server.Read<ClientSensorDtos.GetPressure>(r).DeviceId, "pressure")))));
            server.Handle(ClientMessageId.DEVICE_PRESSURE_READING_GET_ALL, (s, r) => server.Reply(r, ClientMessageId.DEVICE_PRESSURE_READING_GET_ALL_COMPLETED,
                new ClientSensorDtos.GetPressureAllCompleted(store.Readings.Where(x => x.Kind == "pressure").Select(Pressure).ToArray())));
            server.Handle(ClientMessageId.DEVICE_GPIO_CONFIG_GET, (s, r) =>
            {
                var request = server.Read<ClientDeviceGpioDtos.GetGpioConfig>(r);
                var pin = store.GpioPin(request.DeviceId, request.PinNumber);
                return server.Reply(r, ClientMessageId.DEVICE_GPIO_CONFIG_GET_COMPLETED, new ClientDeviceGpioDtos.GetGpioConfigCompleted(pin == null ? null
                    : new ClientDeviceGpioDtos.GpioConfig(pin.DeviceId, pin.Pin, pin.Config, pin.LastTransition.ToDto(), pin.LastUpdate.ToDto())));
            });
            server.Handle(ClientMessageId.DEVICE_GPIO_LEVEL_GET, (s, r) =>
            {
                var request = server.Read<ClientDeviceGpioDtos.GetGpioLevel>(r);
                var pin = store.GpioPin(request.DeviceId, request.PinNumber);
                return server.Reply(r, ClientMessageId.DEVICE_GPIO_LEVEL_GET_COMPLETED, new ClientDeviceGpioDtos.GetGpioLevelCompleted(pin == null ? null
                    : new ClientDeviceGpioDtos.GpioLevel(pin.DeviceId, pin.Pin, pin.Level, pin.LastTransition.ToDto(), pin.LastUpdate.ToDto())));
            });
            server.Handle(ClientMessageId.DEVICE_GPIO_SET, (s, r) =>
            {
                // Pins[i] is the configuration for pin i; Unchanged leaves the pin as it is.
                var request = server.Read<ClientDeviceGpioDtos.SetGpio>(r);
                if (store.Device(request.DeviceId)?.Connected != true)
                    return server.Reply(r, ClientMessageId.DEVICE_GPIO_SET_COMPLETED, new ClientDeviceGpioDtos.SetGpioResult(request.DeviceId, 1, "No route to the device."));

                var now = DateTime.UtcNow;
                for (var i = 0; i < (request.Pins?.Length ?? 0); i++)
                {
                    if (request.Pins[i] == GpioUnchanged)
                        continue;

                    var pin = store.GpioPin(request.DeviceId, i);
                    if (pin == null)
                        store.GpioPins.Add(pin = new StoredGpioPin { DeviceId = request.DeviceId, Pin = i, Level = 255, LastTransition = now });

                    var old = pin.Config;
                    pin.Config = request.Pins[i];
                    pin.LastUpdate = now;
                    server.Push(ClientMessageId.DEVICE_GPIO_CONFIG_UPDATED, SubscriptionEventType.DeviceGpioConfigUpdated,
                        new ClientDeviceGpioDtos.GpioConfigUpdated(pin.DeviceId, pin.Pin, pin.Config, old, now.ToDto()));
                }

                server.Push(ClientMessageId.DEVICE_GPIO_SET_SUCCEED, SubscriptionEventType.DeviceGpioSet, new ClientDeviceGpioDtos.GpioSet(request.DeviceId, request.Pins));
                return server.Reply(r, ClientMessageId.DEVICE_GPIO_SET_COMPLETED, new ClientDeviceGpioDtos.SetGpioResult(request.DeviceId, Success, null));
            });

            // zones
            server.Handle(ClientMessageId.ZONE_CREATE, (s, r) =>
            {
                var name = server.Read<ClientZoneDtos.CreateZone>(r).Name;
                var zone = new StoredZone { Id = Guid.NewGuid(), Name = name, Created = DateTime.UtcNow, Modified = DateTime.UtcNow };
                store.Zones.Add(zone);
                return server.Reply(r, ClientMessageId.ZONE_CREATE_COMPLETED, new ClientZoneDtos.CreateOperationCompleted(zone.Id, Success, null));
            });
            server.Handle(ClientMessageId.ZONE_REMOVE, (s, r) =>
            {
                var id = server.Read<ClientZoneDtos.RemoveZone>(r).Id;
                var removed = store.Zones.RemoveAll(z => z.Id == id);
                return DeviceRequests.Completed(server, r, ClientMessageId.ZONE_REMOVE_COMPLETED, removed == 0 ? NotFound : Success, removed == 0 ? "No such zone." : null);
            });
            server.Handle(ClientMessageId.ZONE_RENAME, (s, r) =>
            {
                var request = server.Read<ClientZoneDtos.RenameZone>(r);
                var zone = store.Zone(request.Id);
                if (zone == null)
                    return DeviceRequests.Completed(server, r, ClientMessageId.ZONE_RENAME_COMPLETED, NotFound, "No such zone.");

                zone.Name = request.Name;
                zone.Modified = DateTime.UtcNow;
                return DeviceRequests.Completed(server, r, ClientMessageId.ZONE_RENAME_COMPLETED, Success, null);
            });
            server.Handle(ClientMessageId.ZONE_BEACON_ADD, (s, r) =>
            {
                var request = server.Read<ClientZoneDtos.AddBeacon>(r);
                var zone = store.Zone(request.ZoneId);
                if (zone == null)
                    return DeviceRequests.Completed(server, r, ClientMessageId.ZONE_BEACON_ADD_COMPLETED, NotFound, "No such zone.");

                zone.Beacons.Add(new StoredZoneBeacon { Id = request.BeaconId, Radius = request.BeaconRadius, Added = DateTime.UtcNow });
                zone.Modified = DateTime.UtcNow;
                return DeviceRequests.Completed(server, r, ClientMessageId.ZONE_BEACON_ADD_COMPLETED, Success, null);
            });
            server.Handle(ClientMessageId.ZONE_BEACON_UPDATE, (s, r) =>
            {
                var request = server.Read<ClientZoneDtos.UpdateBeacon>(r);
                return ZoneBeacon(server, r, ClientMessageId.ZONE_BEACON_UPDATE_COMPLETED, request.ZoneId, request.BeaconId, (zone, beacon) => beacon.Radius = request.BeaconRadius);
            });
            server.Handle(ClientMessageId.ZONE_BEACON_REMOVE, (s, r) =>
            {
                var request = server.Read<ClientZoneDtos.RemoveBeacon>(r);
                return ZoneBeacon(server, r, ClientMessageId.ZONE_BEACON_REMOVE_COMPLETED, request.ZoneId, request.BeaconId, (zone, beacon) => zone.Beacons.Remove(beacon));
            });
            server.Handle(ClientMessageId.ZONE_GET, (s, r) => server.Reply(r, ClientMessageId.ZONE_GET_COMPLETED,
                new ClientZoneDtos.GetZoneCompleted(ZoneDto(store.Zone(server.Read<ClientZoneDtos.GetZone>(r).Id)))));
            server.Handle(ClientMessageId.ZONE_GET_ALL, (s, r) => server.Reply(r, ClientMessageId.ZONE_GET_ALL_COMPLETED,
                new ClientZoneDtos.GetAllZonesCompleted(store.Zones.Select(ZoneDto).ToArray())));
            server.Handle(ClientMessageId.ZONE_FIND_ALL, (s, r) =>
            {
                var q = server.Read<ClientZoneDtos.FindZones>(r).Query;
                var found = store.Zones.Where(z => q == null || ((q.Id == null || z.Id == q.Id)
                    && (string.IsNullOrEmpty(q.Name) || z.Name.IndexOf(q.Name, StringComparison.OrdinalIgnoreCase) >= 0)));
                if (q?.Limit > 0)
                    found = found.Take(q.Limit.Value);
                return server.Reply(r, ClientMessageId.ZONE_FIND_ALL_COMPLETED, new ClientZoneDtos.FindZonesCompleted(found.Select(ZoneDto).ToArray()));
            });

            // gateways
            server.Handle(ClientMessageId.GATEWAY_GET_API_VERSION, (s, r) =>
            {
                var gateway = store.Gateways.FirstOrDefault(g => g.Id == server.Read<ClientGatewayDtos.GetApiVersion>(r).GatewayId);
                return server.Reply(r, ClientMessageId.GATEWAY_GET_API_VERSION_RESPONSE, gateway?.Connected == true
                    ? new ClientGatewayDtos.GetApiVersionResponse(gateway.ApiVersion, Success)
                    : new ClientGatewayDtos.GetApiVersionResponse(null, 2));
            });
        }

        /// <summary>
        /// A device reports a sensor reading (temperature, humidity or pressure).
        /// </summary>
        public static void ReportReading(BackendServer server, ulong deviceId, string kind, double value)
        {
            lock (server.Store)
            {
                var reading = server.Store.Reading(deviceId, kind);
                if (reading == null)
                    server.Store.Readings.Add(reading = new StoredReading { DeviceId = deviceId, Kind = kind });

                reading.Value = value;
                reading.Updated = DateTime.UtcNow;
                if (kind == "temperature")
                    server.Push(ClientMessageId.DEVICE_TEMPERATURE_READING_UPDATED, SubscriptionEventType.DeviceTemperatureReadingUpdated, new ClientSensorDtos.TemperatureUpdated(deviceId, (float)value));
                else if (kind == "humidity")
                    server.Push(ClientMessageId.DEVICE_HUMIDITY_READING_UPDATED, SubscriptionEventType.DeviceHumidityReadingUpdated, new ClientSensorDtos.HumidityUpdated(deviceId, (float)value));
                else
                    server.Push(ClientMessageId.DEVICE_PRESSURE_READING_UPDATED, SubscriptionEventType.DevicePressureReadingUpdated, new ClientSensorDtos.PressureUpdated(deviceId, (long)value));
            }
        }

        /// <summary>
        /// A gateway comes up or goes away.
        /// </summary>
        public static void SetGatewayConnected(BackendServer server, ulong gatewayId, bool connected)
        {
            lock (server.Store)
            {
                var gateway = server.Store.Gateways.FirstOrDefault(g => g.Id == gatewayId);
                if (gateway == null)
                    server.Store.Gateways.Add(gateway = new StoredGateway { Id = gatewayId });

                gateway.Connected = connected;
                if (connected)
                    server.Push(ClientMessageId.GATEWAY_CONNECTED, SubscriptionEventType.GatewayConnected, new ClientGatewayDtos.Connected(gatewayId));
                else
                    server.Push(ClientMessageId.GATEWAY_DISCONNECTED, SubscriptionEventType.GatewayDisconnected, new ClientGatewayDtos.Disconnected(gatewayId));
            }
        }

        private static Belretor.RENTEVAN.Protocol.Core.Protocol.MessagePackage ZoneBeacon(BackendServer server, Belretor.RENTEVAN.Protocol.Core.Protocol.MessagePackage r,
            ushort responseId, Guid zoneId, ulong beaconId, Action<StoredZone, StoredZoneBeacon> change)
        {
            var zone = server.Store.Zone(zoneId);
            var beacon = zone?.Beacons.FirstOrDefault(b => b.Id == beaconId);
            if (beacon == null)
                return DeviceRequests.Completed(server, r, responseId, zone == null ? NotFound : (byte)2, zone == null ? "No such zone." : "The beacon is not in the zone.");

            change(zone, beacon);
            zone.Modified = DateTime.UtcNow;
            return DeviceRequests.Completed(server, r, responseId, Success, null);
        }

        private static ClientNetworkNodesDtos.Node[] Nodes(BackendStore store)
        {
            var gateways = store.Gateways.Where(g => g.Connected).Select(g => (Id: g.Id, Type: NodeGateway, Parent: (ulong?)null));
            var beacons = store.Beacons.Where(b => b.Connected).Select(b => (Id: b.Id, Type: NodeBeacon, Parent: (ulong?)b.ParentId));
            var devices = store.Devices.Where(d => d.Connected).Select(d => (Id: d.Id, Type: NodeDevice, Parent: (ulong?)d.ParentId));
            var all = gateways.Concat(beacons).Concat(devices).ToList();
            return all.Select(n => new ClientNetworkNodesDtos.Node(n.Id, n.Type, n.Parent, all.Where(c => c.Parent == n.Id).Select(c => c.Id).ToArray())).ToArray();
        }

        private static ClientMessageDtos.Message MessageDto(StoredMessage m) => m == null ? null
            : new ClientMessageDtos.Message(m.DeviceId, m.Text, m.Status, m.SentTime?.ToDto(), m.DeliveredTime?.ToDto(), m.ReadTime?.ToDto());

        private static ClientSensorDtos.TemperatureReading Temperature(StoredReading x) => x == null ? null : new ClientSensorDtos.TemperatureReading(x.DeviceId, (float)x.Value, x.Updated.ToDto());
        private static ClientSensorDtos.HumidityReading Humidity(StoredReading x) => x == null ? null : new ClientSensorDtos.HumidityReading(x.DeviceId, (float)x.Value, x.Updated.ToDto());
        private static ClientSensorDtos.PressureReading Pressure(StoredReading x) => x == null ? null : new ClientSensorDtos.PressureReading(x.DeviceId, (long)x.Value, x.Updated.ToDto());

        private static ClientZoneDtos.Zone ZoneDto(StoredZone z) => z == null ? null
            : new ClientZoneDtos.Zone(z.Id, z.Name, z.Created.ToDto(), z.Modified.ToDto(), z.Beacons.Select(b => new ClientZoneDtos.ZoneBeacon(b.Id, b.Radius, b.Added.ToDto())).ToArray());
    }
}
