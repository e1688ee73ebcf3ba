/*
 * Records alarm events from mounted devices, the traffic server, controllers and trackers, and
 * answers event state per zone or per device. InitializeAlarms seeds the state from a nullable set
 * of active Unity events. EventSync reports to a target and can take such a set as optional input.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Veltelio.IndoorPositioningSystem.Host.SmuxClient;
using Veltelio.UnityWebService.Client;

namespace Veltelio.IndoorPositioning;
public interface IEventHandler
{
    void RegisterEventFromMountedDevice(MountedDevice mountedDevice, AlarmTypeCodes eventType, AlarmStateCodes eventState);
    void RegisterEventFromTrafficServer(Veltelio.IndoorPositioningSystem.Host.GuidType guidType, Guid guid, AlarmTypeCodes eventType, AlarmStateCodes eventState);
    Task EventSync(Program.ReportTarget target, GetActiveEventsResponse? unityAlarms = null);
    bool RegisterEventFromController(ZoneEventRequest msg);
    /// <summary>
    /// Pairs with DeactivateAutoPresenceFromTracker; in both, the zone id may be null and the
    /// device id may not.
    /// </summary>
    void RegisterAutoPresenceFromTracker(Guid? zoneId, Guid deviceId, bool allowResetAssistance);
    void DeactivateAutoPresenceFromTracker(Guid? zoneId, Guid deviceId);
    void InitializeAlarms(GetActiveEventsResponse? initialAlarmState);
    void RegisterEventFromTracker(AlarmTypeCodes eventType, AlarmStateCodes eventState, Tracker tracker);
    EventStateAndSource GetEventStateFromZone(Guid? zoneId, AlarmTypeCodes eventType);
    EventStateAndSource GetEventStateFromDevice(Guid deviceId, AlarmTypeCodes eventType);
}
