/*
 * Contract of the positioning engine. It holds device, tracker, beacon and zone lookups, keyed by
 * string id or by Guid. Rehash rebuilds these from zone map data, the project's device list and
 * event parameters. Beacon signal, battery and device signal updates feed into it.
 * GetPositionAsync returns a tracker's probable zone position, and both GetWanderingAsync and
 * ZoneTransitionFilter take that position as input.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
using Veltelio.IndoorPositioningSystem.Host.SmuxClient;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Polly;
using Polly.Timeout;
using Veltelio.IndoorPositioning.BelretorClient;
using Veltelio.UnityWebService.Client;

using static Veltelio.IndoorPositioning.Events;
using static Veltelio.UnityWebService.Client.AlarmStateCodes;
using static Veltelio.UnityWebService.Client.AlarmTypeCodes;
using static Veltelio.UnityWebService.Client.DataServer;

namespace Veltelio.IndoorPositioning;

public interface IIndoorPositioning
{
    IDictionary<string, MountedDevice> MountedDevices { get; set; }
    IDictionary<string, MountedDevice> ReceiverDevices { get; set; }

    IDictionary<string, MountedDevice> PwsrDevices { get; set; }

    IDictionary<string, Tracker> Trackers { get; set; }

    IReadOnlyDictionary<string, Beacon> AllBeacons { get; set; }

    /// <summary>
    /// Has no setter, unlike AllBeacons, so callers can only read it.
    /// </summary>
    IReadOnlyDictionary<string, Beacon> PosBeacons { get; }

    Dictionary<string, Beacon> DoorControlBeacons { get; set; }

    Dictionary<Guid, Tracker> ClientMobileStationsByDeviceId { get; set; }

    IReadOnlyDictionary<Guid, Zone> PositionZones { get; set; }

    IReadOnlyDictionary<Guid, Zone> AllZones { get; set; }

    ReadingRepository Readings { get; }

    Task Rehash(GetZoneChildrenResponse cubeMapData, GetDevicesResponse devicesOnProject, List<Veltelio.IndoorPositioningSystem.Host.EventParameters> ipsEventParameters);

    void BeaconSignalUpdated(string id, sbyte signal, string origin);

    void BeaconBatteryUpdated(BeaconBatteryUpdate e);

    Task<ProbableZonePosition> GetPositionAsync(CalculationUpdate debugReport, Tracker tracker);

    /// <summary>
    /// Returns the possibly adjusted position, a list of event type and state pairs, and an
    /// optional timeout.
    /// </summary>
    Task<(ProbableZonePosition, List<(AlarmTypeCodes, AlarmStateCodes)> stateUpdates, TimeSpan? updateTimeout)> GetWanderingAsync(CalculationUpdate debugReport, ProbableZonePosition position, Tracker tracker);

    bool ShouldComplainAboutUnknownDevice(string id);

    Task OnDeviceSignalUpdate(IndoorPositioning.DeviceSignalUpdate deviceSignalUpdate);

    /// <summary>
    /// triggerAction is optional and defaults to null.
    /// </summary>
    Task TriggerAlarmOnDevice(string id, EventTriggerAction? triggerAction = null);

    void ZoneTransitionFilter(ProbableZonePosition position, Tracker tracker, CalculationUpdate debugReport);

    TemporarySettings GetTemporarySettings();
}
