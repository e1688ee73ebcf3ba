using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veltelio.IndoorPositioning.Core;
using Veltelio.IndoorPositioningSystem.Host;
using Veltelio.IndoorPositioningSystem.Host.SmuxClient;
using Veltelio.IndoorPositioningSystem.Host.Utils;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.Tasks;
using static Veltelio.IndoorPositioning.Logging;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// Keeps the state of each event per zone and per device, whoever set it (mounted devices,
    /// trackers, the controller, the traffic server, Unity at start), and reports the changes to the
    /// world (controller and telemetry) except back to where they came from.
    /// </summary>
    public class EventHandler : IEventHandler
    {
        private readonly ConcurrentDictionary<(Guid, AlarmTypeCodes), EventStateAndSource> _zoneEvents = new ConcurrentDictionary<(Guid, AlarmTypeCodes), EventStateAndSource>();
        private readonly ConcurrentDictionary<(Guid, AlarmTypeCodes), EventStateAndSource> _deviceEvents = new ConcurrentDictionary<(Guid, AlarmTypeCodes), EventStateAndSource>();
        private readonly ConcurrentDictionary<(Guid zoneId, Guid deviceId), DateTime> _presence = new ConcurrentDictionary<(Guid, Guid), DateTime>();

        /// <summary>
        /// The zone an event of this type in this zone belongs to: the zone or the nearest parent
        /// that has the event, else the zone itself.
        /// </summary>
        private static Zone EventZone(Guid? zoneId, AlarmTypeCodes eventType)
        {
            var zones = Program.Ips?.AllZones;
            if (zones == null || !zoneId.HasValue)
                return null;
            return zones.FindEventZone(zoneId, eventType) ?? (zones.TryGetValue(zoneId.Value, out var zone) ? zone : null);
        }

        private static void Set(ConcurrentDictionary<(Guid, AlarmTypeCodes), EventStateAndSource> events, Guid id, AlarmTypeCodes eventType, AlarmStateCodes eventState, string source, Guid? sourceDeviceId)
        {
            events[(id, eventType)] = new EventStateAndSource { State = eventState, Source = source, SourceDeviceId = sourceDeviceId, TimeUtc = ServerTime.UtcNow };
        }

        /// <summary>
        /// The last report of each device or zone, which the next one of it waits for.
        /// </summary>
        private static readonly Dictionary<Guid, Task> Reporting = new Dictionary<Guid, Task>();

        private static void Report(string id, string name, AlarmStateCodes eventState, GuidType guidType, Guid guid, AlarmTypeCodes eventType, ReportAlarmData data, Program.ReportTarget target)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Task previous;
            lock (Reporting)
            {
                previous = Reporting.GetValueOrDefault(guid, Task.CompletedTask);
                Reporting[guid] = done.Task;
            }

            AsyncHelper.RunBackgroundTaskPreserveScope(async () =>
            {
                try
                {
                    await previous;
                    await Program.ReportAlarmToWorld(id, name, eventState, guidType, guid, eventType, data, target);
                }
                finally
                {
                    done.SetResult(true);
                }
            });
        }

        private void RegisterFromDevice(string id, string name, Guid deviceId, Guid? deviceZoneId, AlarmTypeCodes eventType, AlarmStateCodes eventState, string source)
        {
            var zone = EventZone(deviceZoneId, eventType);
            Set(_deviceEvents, deviceId, eventType, eventState, source, deviceId);
            if (zone != null)
                Set(_zoneEvents, zone.Id, eventType, eventState, source, deviceId);

            Log($"{name} ({id}, {source}): {eventType} {eventState} in {zone?.Name ?? "<no zone>"}");
            Report(id, name, eventState, GuidType.Device, deviceId, eventType, new ReportAlarmData
            {
                TriggerDeviceId = deviceId,
                TriggerZoneId = zone?.Id,
                TriggerZoneName = zone?.Name,
                ZoneId = deviceZoneId
            }, Program.ReportTarget.All);
        }

        public void RegisterEventFromMountedDevice(MountedDevice mountedDevice, AlarmTypeCodes eventType, AlarmStateCodes eventState)
        {
            RegisterFromDevice(mountedDevice.Id, mountedDevice.Name, mountedDevice.UnityDeviceId, mountedDevice.ZoneId, eventType, eventState, "MountedDevice");
        }

        public void RegisterEventFromTracker(AlarmTypeCodes eventType, AlarmStateCodes eventState, Tracker tracker)
        {
            RegisterFromDevice(tracker.Id, tracker.Name, tracker.UnityDeviceId, tracker.Zone.Value?.Id ?? tracker.DevicePlacementZoneId, eventType, eventState, "Tracker");
        }

        /// <summary>
        /// The traffic server tells of a state set elsewhere (e.g. reset in Unity); only the
        /// controller is told.
        /// </summary>
        public void RegisterEventFromTrafficServer(GuidType guidType, Guid guid, AlarmTypeCodes eventType, AlarmStateCodes eventState)
        {
            switch (guidType)
            {
                case GuidType.Zone:
                    Set(_zoneEvents, guid, eventType, eventState, "TrafficServer", null);
                    break;
                case GuidType.Device:
                    Set(_deviceEvents, guid, eventType, eventState, "TrafficServer", guid);
                    break;
                default:
                    LogWarning($"Event {eventType} {eventState} from the traffic server on a {guidType} ({guid}) ignored");
                    return;
            }

            Report(guid.ToString(), guidType.ToString(), eventState, guidType, guid, eventType, new ReportAlarmData { ZoneId = guidType == GuidType.Zone ? guid : null }, Program.ReportTarget.Controller);
        }

        /// <summary>
        /// The controller sets the state of an event in one of the project's zones; telemetry is
        /// told. An event in a zone the project lacks is refused (not acked).
        /// </summary>
        public bool RegisterEventFromController(ZoneEventRequest msg)
        {
            if (msg == null)
                return false;

            var zone = Program.Ips?.AllZones != null && Program.Ips.AllZones.TryGetValue(msg.ZoneId, out var z) ? z : null;
            if (zone == null)
            {
                LogWarning($"Controller event {msg.EventType} {msg.EventState} in unknown zone {msg.ZoneId} refused");
                return false;
            }

            Set(_zoneEvents, msg.ZoneId, msg.EventType, msg.EventState, "Controller", msg.DeviceId);
            if (msg.DeviceId.HasValue)
                Set(_deviceEvents, msg.DeviceId.Value, msg.EventType, msg.EventState, "Controller", msg.DeviceId);

            Log($"Controller: {msg.EventType} {msg.EventState} in {zone.Name}");
            Report(msg.ZoneId.ToString(), zone.Name, msg.EventState, GuidType.Zone, msg.ZoneId, msg.EventType,
                new ReportAlarmData { ZoneId = msg.ZoneId, TriggerZoneId = msg.ZoneId, TriggerZoneName = zone.Name, TriggerDeviceId = msg.DeviceId },
                Program.ReportTarget.Telemetry);
            return true;
        }

        /// <summary>
        /// Reports every known zone state again to the target; with Unity's active events they are
        /// taken first.
        /// </summary>
        public async Task EventSync(Program.ReportTarget target, GetActiveEventsResponse? unityAlarms = null)
        {
            if (unityAlarms != null)
                InitializeAlarms(unityAlarms);

            foreach (var zoneEvent in _zoneEvents.ToList())
            {
                var (zoneId, eventType) = zoneEvent.Key;
                var zoneName = Program.Ips?.AllZones != null && Program.Ips.AllZones.TryGetValue(zoneId, out var zone) ? zone.Name : zoneId.ToString();
                await Program.ReportAlarmToWorld(zoneId.ToString(), zoneName, zoneEvent.Value.State, GuidType.Zone, zoneId, eventType,
                    new ReportAlarmData { ZoneId = zoneId, TriggerDeviceId = zoneEvent.Value.SourceDeviceId }, target, true);
            }
        }

        /// <summary>
        /// A tracker is present in a zone (a carer at an alarm): its presence is set at the Unity
        /// API, which with allowResetAssistance may also end the assistance in the zone.
        /// </summary>
        public void RegisterAutoPresenceFromTracker(Guid? zoneId, Guid deviceId, bool allowResetAssistance)
        {
            if (!zoneId.HasValue || !_presence.TryAdd((zoneId.Value, deviceId), ServerTime.UtcNow))
                return;

            Log($"Auto presence of {deviceId} in {zoneId}");
            AsyncHelper.RunBackgroundTaskPreserveScope(async () =>
            {
                await Program.ApiZonesClient.UpdateZonePresenceAsync(zoneId.Value, new UpdateZonePresenceRequest { DeviceId = deviceId, IsPresent = true });
                if (allowResetAssistance)
                    await Program.ApiZonesClient.UpdateZoneAssistanceAsync(zoneId.Value, new UpdateZoneAssistanceRequest());
            });
        }

        /// <summary>
        /// The tracker left the zone: the presence it set there ends.
        /// </summary>
        public void DeactivateAutoPresenceFromTracker(Guid? zoneId, Guid deviceId)
        {
            if (!zoneId.HasValue || !_presence.TryRemove((zoneId.Value, deviceId), out _))
                return;

            Log($"Auto presence of {deviceId} in {zoneId} ended");
            AsyncHelper.RunBackgroundTaskPreserveScope(() =>
                Program.ApiZonesClient.UpdateZonePresenceAsync(zoneId.Value, new UpdateZonePresenceRequest { DeviceId = deviceId, IsPresent = false }));
        }

        /// <summary>
        /// Takes Unity's active events as the known states (nothing is reported).
        /// </summary>
        public void InitializeAlarms(GetActiveEventsResponse? initialAlarmState)
        {
            var entries = (initialAlarmState?.Alarms ?? Enumerable.Empty<AlarmEntryDto>())
                .Concat(initialAlarmState?.Alerts ?? Enumerable.Empty<AlarmEntryDto>());
            foreach (var entry in entries)
            {
                if (entry.ZoneId.HasValue)
                    Set(_zoneEvents, entry.ZoneId.Value, entry.EventType, entry.EventState, "Unity", entry.DeviceId);
                if (entry.DeviceId.HasValue)
                    Set(_deviceEvents, entry.DeviceId.Value, entry.EventType, entry.EventState, "Unity", entry.DeviceId);
            }
        }

        public EventStateAndSource GetEventStateFromZone(Guid? zoneId, AlarmTypeCodes eventType)
        {
            return zoneId.HasValue && _zoneEvents.TryGetValue((zoneId.Value, eventType), out var state) ? state : null;
        }

        public EventStateAndSource GetEventStateFromDevice(Guid deviceId, AlarmTypeCodes eventType)
        {
            return _deviceEvents.TryGetValue((deviceId, eventType), out var state) ? state : null;
        }
    }
}
