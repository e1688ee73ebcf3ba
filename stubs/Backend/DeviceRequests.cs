// The stand-in backend's answers about alarms, beacons and devices, computed
// from the BackendStore; a change is kept in the store and announced to the subscriptions.
using System;
using System.Linq;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Stubs.Backend
{
    public static class DeviceRequests
    {
        // Status codes of the answers (the API client's result enums).
        private const byte Success = 0, NotFound = 1, NoRoute = 2, AlreadyCleared = 4;

        public static void Register(BackendServer server)
        {
            var store = server.Store;

            // alarms
            server.Handle(ClientMessageId.ALARM_GET, (s, r) => server.Reply(r, ClientMessageId.ALARM_GET_COMPLETED,
                new ClientAlarmDtos.GetCompleted(ToDto(store.Alarm(server.Read<ClientAlarmDtos.Get>(r).DeviceId)))));
            server.Handle(ClientMessageId.ALARM_GET_ALL, (s, r) => server.Reply(r, ClientMessageId.ALARM_GET_ALL_COMPLETED,
                new ClientAlarmDtos.GetAllCompleted(store.Alarms.Select(ToDto).ToArray())));
            server.Handle(ClientMessageId.ALARM_FIND_ALL, (s, r) =>
            {
                var q = server.Read<ClientAlarmDtos.FindAll>(r).Query;
                var found = store.Alarms.Where(a => q == null || ((q.DeviceId == null || a.DeviceId == q.DeviceId)
                    && (q.Raised == null || a.Raised == q.Raised) && (q.ForceCleared == null || a.ForceCleared == q.ForceCleared)));
                return server.Reply(r, ClientMessageId.ALARM_FIND_ALL_COMPLETED, new ClientAlarmDtos.FindAllCompleted(found.Select(ToDto).ToArray()));
            });
            server.Handle(ClientMessageId.ALARM_CLEAR, (s, r) => ClearAlarm(server, r, server.Read<ClientAlarmDtos.ClearAlarm>(r).DeviceId, false));
            server.Handle(ClientMessageId.ALARM_FORCE_CLEAR, (s, r) => ClearAlarm(server, r, server.Read<ClientAlarmDtos.ForceClearAlarm>(r).DeviceId, true));
            server.Handle(ClientMessageId.ALARM_COUNTER_GET, (s, r) =>
            {
                var get = server.Read<ClientAlarmCounterDtos.Get>(r);
                var counter = store.AlarmCounters.FirstOrDefault(c => c.DeviceId == get.DeviceId && c.CounterId == get.CounterId);
                return server.Reply(r, ClientMessageId.ALARM_COUNTER_GET_COMPLETED, new ClientAlarmCounterDtos.GetCompleted(get.DeviceId, get.CounterId,
                    counter?.Value, counter == null ? $"No counter '{get.CounterId}' on device {get.DeviceId:X12}." : null));
            });

            // beacons
            server.Handle(ClientMessageId.BEACON_GET, (s, r) => server.Reply(r, ClientMessageId.BEACON_GET_COMPLETED,
                new ClientBeaconDtos.GetCompleted(BeaconDto(store.Beacon(server.Read<ClientBeaconDtos.Get>(r).Id)))));
            server.Handle(ClientMessageId.BEACON_GET_ALL, (s, r) => server.Reply(r, ClientMessageId.BEACON_GET_ALL_COMPLETED,
                new ClientBeaconDtos.GetAllCompleted(store.Beacons.Select(BeaconDto).ToArray())));
            server.Handle(ClientMessageId.BEACON_FIND_ALL, (s, r) =>
            {
                var q = server.Read<ClientBeaconDtos.FindAll>(r).Query;
                var found = store.Beacons.Where(b => q == null || Matches(b, q.Id, q.MinBattery, q.MaxBattery, null, q.Mode, q.Firmware, q.Hardware));
                return server.Reply(r, ClientMessageId.BEACON_FIND_ALL_COMPLETED, new ClientBeaconDtos.FindAllCompleted(found.Select(BeaconDto).ToArray()));
            });
            server.Handle(ClientMessageId.BEACON_DISCONNECT_DEVICES, (s, r) =>
            {
                var beacon = store.Beacon(server.Read<ClientBeaconDtos.DisconnectDevices>(r).BeaconId);
                if (beacon == null || !beacon.Connected)
                    return server.Reply(r, ClientMessageId.BEACON_DISCONNECT_DEVICES_COMPLETED, new CommonDtos.RequestCompleted(NoRoute, "Beacon is not connected."));

                foreach (var device in store.Devices.Where(d => d.ParentId == beacon.Id && d.Connected))
                {
                    device.Connected = false;
                    server.Push(ClientMessageId.DEVICE_DISCONNECTED, SubscriptionEventType.DeviceDisconnected, new ClientDeviceDtos.Disconnected(device.Id));
                }

                server.Push(ClientMessageId.BEACON_DEVICES_DISCONNECTED, SubscriptionEventType.DevicesDisconnected, new ClientBeaconDtos.DevicesDisconnected(beacon.Id));
                return server.Reply(r, ClientMessageId.BEACON_DISCONNECT_DEVICES_COMPLETED, new CommonDtos.RequestCompleted(Success, null));
            });

            // devices
            server.Handle(ClientMessageId.DEVICE_GET, (s, r) => server.Reply(r, ClientMessageId.DEVICE_GET_COMPLETED,
                new ClientDeviceDtos.GetCompleted(DeviceDto(store.Device(server.Read<ClientDeviceDtos.Get>(r).Id)))));
            server.Handle(ClientMessageId.DEVICE_GET_ALL, (s, r) => server.Reply(r, ClientMessageId.DEVICE_GET_ALL_COMPLETED,
                new ClientDeviceDtos.GetAllCompleted(store.Devices.Select(DeviceDto).ToArray())));
            server.Handle(ClientMessageId.DEVICE_FIND_ALL, (s, r) =>
            {
                var q = server.Read<ClientDeviceDtos.FindAll>(r).Query;
                var found = store.Devices.Where(d => q == null || Matches(d, q.Id, q.MinBattery, q.MaxBattery, q.ModelNumber, q.Mode, q.Firmware, q.Hardware));
                return server.Reply(r, ClientMessageId.DEVICE_FIND_ALL_COMPLETED, new ClientDeviceDtos.FindAllCompleted(found.Select(DeviceDto).ToArray()));
            });
            server.Handle(ClientMessageId.DEVICE_MODE_SWITCH, (s, r) =>
            {
                var request = server.Read<ClientDeviceDtos.SwitchDeviceMode>(r);
                var device = store.DeviceOrBeacon(request.DeviceId);
                if (device == null || !device.Connected)
                    return Completed(server, r, ClientMessageId.DEVICE_MODE_SWITCH_COMPLETED, NoRoute, "No route to the device.");

                device.Mode = request.DeviceMode;
                server.Push(ClientMessageId.DEVICE_MODE_UPDATED, SubscriptionEventType.DeviceModeUpdated, new ClientDeviceDtos.DeviceModeUpdated(device.Id, device.Mode));
                return Completed(server, r, ClientMessageId.DEVICE_MODE_SWITCH_COMPLETED, Success, null);
            });
            server.Handle(ClientMessageId.DEVICE_PRIORITY_SET, (s, r) =>
            {
                var request = server.Read<ClientDevicePriorityDtos.SetDevicePriority>(r);
                var device = store.Device(request.DeviceId);
                if (device == null || !device.Connected)
                    return server.Reply(r, ClientMessageId.DEVICE_PRIORITY_SET_COMPLETED, new ClientDevicePriorityDtos.SetDevicePriorityResult(request.DeviceId, 1, "No route to the device."));

                device.Priority = request.Priority;
                server.Push(ClientMessageId.DEVICE_PRIORITY_ON_SUCCEED, SubscriptionEventType.DevicePrioritySet, new ClientDevicePriorityDtos.DevicePrioritySet(device.Id, device.Priority));
                return server.Reply(r, ClientMessageId.DEVICE_PRIORITY_SET_COMPLETED, new ClientDevicePriorityDtos.SetDevicePriorityResult(device.Id, Success, null));
            });
            server.Handle(ClientMessageId.DEVICE_PRIORITY_GET, (s, r) =>
            {
                var device = store.Device(server.Read<ClientDevicePriorityDtos.GetDevicePriority>(r).DeviceId);
                return server.Reply(r, ClientMessageId.DEVICE_PRIORITY_GET_COMPLETED, new ClientDevicePriorityDtos.GetDevicePriorityResult(
                    device == null ? null : new ClientDevicePriorityDtos.Priority(device.Id, device.Priority)));
            });
            server.Handle(ClientMessageId.DEVICE_USAGE_GET, (s, r) => server.Reply(r, ClientMessageId.DEVICE_USAGE_GET_COMPLETED,
                new ClientDeviceUsageDtos.GetCompleted(UsageDto(store.Device(server.Read<ClientDeviceUsageDtos.Get>(r).DeviceId)))));
            server.Handle(ClientMessageId.DEVICE_USAGE_GET_ALL, (s, r) => server.Reply(r, ClientMessageId.DEVICE_USAGE_GET_ALL_COMPLETED,
                new ClientDeviceUsageDtos.GetAllCompleted(store.Devices.Select(UsageDto).ToArray())));
            server.Handle(ClientMessageId.DEVICE_PROFILE_GET, (s, r) =>
            {
                var device = store.Device(server.Read<ClientDeviceProfileDtos.Get>(r).DeviceId);
                return server.Reply(r, ClientMessageId.DEVICE_PROFILE_GET_COMPLETED, new ClientDeviceProfileDtos.GetCompleted(device == null ? null
                    : new ClientDeviceProfileDtos.Profile(device.Id, device.ProfileId, device.ProfileParameter, device.ProfileUpdated?.ToDto())));
            });
            server.Handle(ClientMessageId.DEVICE_PROFILE_SET, (s, r) =>
            {
                var request = server.Read<ClientDeviceProfileDtos.Set>(r);
                var device = store.Device(request.DeviceId);
                if (device == null || !device.Connected)
                    return Completed(server, r, ClientMessageId.DEVICE_PROFILE_SET_COMPLETED, 3, "The device is not connected.");

                device.ProfileId = request.ProfileId;
                device.ProfileParameter = request.ProfileParameter;
                device.ProfileUpdated = DateTime.UtcNow;
                server.Push(ClientMessageId.DEVICE_PROFILE_UPDATED, SubscriptionEventType.DeviceProfileUpdated,
                    new ClientDeviceProfileDtos.Updated(device.Id, device.ProfileId, device.ProfileParameter));
                return Completed(server, r, ClientMessageId.DEVICE_PROFILE_SET_COMPLETED, Success, null);
            });
            server.Handle(ClientMessageId.DEVICE_LIGHT_SWITCH_ON, (s, r) =>
            {
                var request = server.Read<ClientDeviceLightDtos.SwitchOn>(r);
                return SwitchLight(server, r, request.DeviceId, request.LightId, true);
            });
            server.Handle(ClientMessageId.DEVICE_LIGHT_SWITCH_OFF, (s, r) =>
            {
                var request = server.Read<ClientDeviceLightDtos.SwitchOff>(r);
                return SwitchLight(server, r, request.DeviceId, request.LightId, false);
            });
        }

        /// <summary>
        /// A device reports an alarm: it is raised in the store and announced.
        /// </summary>
        public static void RaiseAlarm(BackendServer server, ulong deviceId)
        {
            lock (server.Store)
            {
                var alarm = server.Store.Alarm(deviceId);
                if (alarm == null)
                    server.Store.Alarms.Add(alarm = new StoredAlarm { DeviceId = deviceId });

                alarm.Raised = true;
                alarm.ForceCleared = false;
                alarm.LastChanged = DateTime.UtcNow;
                server.Push(ClientMessageId.ALARM_RAISED, SubscriptionEventType.AlarmRaised, new ClientAlarmDtos.Raised(deviceId, alarm.LastChanged.ToDto()));
            }
        }

        /// <summary>
        /// A beacon or device is heard by its parent with the given signal strength.
        /// </summary>
        public static void ReportSignal(BackendServer server, ulong id, sbyte signal)
        {
            lock (server.Store)
            {
                var beacon = server.Store.Beacon(id);
                var device = server.Store.Device(id);
                if (beacon != null)
                    server.Push(ClientMessageId.BEACON_SIGNAL_UPDATED, SubscriptionEventType.BeaconSignalUpdated, new ClientBeaconDtos.SignalUpdated(id, beacon.ParentId, signal));
                else if (device != null)
                    server.Push(ClientMessageId.DEVICE_SIGNAL_UPDATED, SubscriptionEventType.DeviceSignalUpdated, new ClientDeviceDtos.SignalUpdated(id, device.ParentId, signal, 0));
            }
        }

        /// <summary>
        /// A beacon or device reports its battery level.
        /// </summary>
        public static void ReportBattery(BackendServer server, ulong id, byte level)
        {
            lock (server.Store)
            {
                var item = server.Store.DeviceOrBeacon(id);
                if (item == null)
                    return;

                item.BatteryLevel = level;
                if (server.Store.Beacon(id) != null)
                    server.Push(ClientMessageId.BEACON_BATTERY_UPDATED, SubscriptionEventType.BeaconBatteryUpdated, new ClientBeaconDtos.BatteryUpdated(id, level));
                else
                    server.Push(ClientMessageId.DEVICE_BATTERY_UPDATED, SubscriptionEventType.DeviceBatteryUpdated, new ClientDeviceDtos.BatteryUpdated(id, level));
            }
        }

        /// <summary>
        /// A button on a device is pressed.
        /// </summary>
        public static void ReportButton(BackendServer server, ulong deviceId, byte buttonId)
        {
            server.Push(ClientMessageId.DEVICE_BUTTON_PRESSED, SubscriptionEventType.DeviceButtonPressed, new ClientDeviceButtonDtos.Pressed(deviceId, buttonId));
        }

        private static MessagePackage ClearAlarm(BackendServer server, MessagePackage r, ulong deviceId, bool force)
        {
            var responseId = force ? ClientMessageId.ALARM_FORCE_CLEAR_COMPLETED : ClientMessageId.ALARM_CLEAR_COMPLETED;
            var alarm = server.Store.Alarm(deviceId);
            if (alarm == null)
                return server.Reply(r, responseId, new CommonDtos.RequestCompleted(NotFound, $"No alarm for device {deviceId:X12}."));
            if (!alarm.Raised)
                return server.Reply(r, responseId, new CommonDtos.RequestCompleted(AlreadyCleared, null));

            if (!force)
                server.Push(ClientMessageId.ALARM_CLEAR_SENT, SubscriptionEventType.AlarmClearSent, new ClientAlarmDtos.ClearSent(deviceId));

            alarm.Raised = false;
            alarm.ForceCleared = force;
            alarm.LastChanged = DateTime.UtcNow;
            server.Push(ClientMessageId.ALARM_CLEARED, SubscriptionEventType.AlarmCleared, new ClientAlarmDtos.Cleared(deviceId, alarm.LastChanged.ToDto()));
            return server.Reply(r, responseId, new CommonDtos.RequestCompleted(Success, null));
        }

        private static MessagePackage SwitchLight(BackendServer server, MessagePackage r, ulong deviceId, byte lightId, bool on)
        {
            var device = server.Store.Device(deviceId);
            device.LightsOn = on ? device.LightsOn.Union(new[] { lightId }).ToArray() : device.LightsOn.Where(l => l != lightId).ToArray();
            if (on)
                server.Push(ClientMessageId.DEVICE_LIGHT_SWITCHED_ON, SubscriptionEventType.DeviceLightSwitchedOn, new ClientDeviceLightDtos.Switched(deviceId, lightId));
            else
                server.Push(ClientMessageId.DEVICE_LIGHT_SWITCHED_OFF, SubscriptionEventType.DeviceLightSwitchedOff, new ClientDeviceLightDtos.Switched(deviceId, lightId));
            return Completed(server, r, ClientMessageId.DEVICE_LIGHT_SWITCH_COMPLETED, Success, null);
        }

        internal static MessagePackage Completed(BackendServer server, MessagePackage r, ushort responseId, byte status, string error)
        {
            return server.Reply(r, responseId, new CommonDtos.RequestCompleted(status, error));
        }

        private static bool Matches(StoredDevice d, ulong? id, int? minBattery, int? maxBattery, int? modelNumber, byte? mode, string firmware, string hardware)
        {
            return (id == null || d.Id == id) && (minBattery == null || d.BatteryLevel >= minBattery) && (maxBattery == null || d.BatteryLevel <= maxBattery)
                && (modelNumber == null || d.ModelNumber == modelNumber) && (mode == null || d.Mode == mode)
                && (firmware == null || d.Firmware == firmware) && (hardware == null || d.Hardware == hardware);
        }

        private static ClientAlarmDtos.Alarm ToDto(StoredAlarm a) =>
            a == null ? null : new ClientAlarmDtos.Alarm(a.DeviceId, a.Raised, a.ForceCleared, a.LastChanged.ToDto());

        private static ClientBeaconDtos.Beacon BeaconDto(StoredDevice b) => b == null ? null
            : new ClientBeaconDtos.Beacon(b.Id, b.ParentId, b.GatewayId, b.BatteryLevel, b.Mode, b.ScanWindow, b.Firmware, b.Hardware, b.LastActive.ToDto());

        private static ClientDeviceDtos.Device DeviceDto(StoredDevice d) => d == null ? null
            : new ClientDeviceDtos.Device(d.Id, d.BatteryLevel, d.ModelNumber, d.Mode, d.Firmware, d.Hardware, d.Lock, d.LastActive.ToDto());

        private static ClientDeviceUsageDtos.Usage UsageDto(StoredDevice d) => d == null ? null
            : new ClientDeviceUsageDtos.Usage(d.Id, d.InUse, d.InUseChangedAt.ToDto(), d.UsageUpdated.ToDto());
    }
}
