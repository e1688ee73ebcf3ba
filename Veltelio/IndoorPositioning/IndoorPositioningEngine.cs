/*
 * Builds the project's device and zone model from the Unity answers and turns each tracker's
 * beacon readings into a filtered zone placement. Rehash replaces all lookup collections at once,
 * keeping the objects of trackers, beacons and mounted devices whose serial is still present. Each
 * OnDeviceSignalUpdate stores a calibrated reading and streams it to subscribers. When the last
 * position is older than the configured interval, it runs UpdatePositionAsync, which chains
 * GetPositionAsync, GetWanderingAsync and ZoneTransitionFilter before handing the result to the
 * tracker. Zone changes then produce telemetry and automatic presence, and the debug and device
 * updates go to streaming sessions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veltelio.IndoorPositioning.Core;
using Veltelio.IndoorPositioningSystem.Host;
using Veltelio.IndoorPositioningSystem.Host.SmuxClient;
using Veltelio.IndoorPositioningSystem.Host.Utils;
using Veltelio.SmuxClient.Implementation.Extensions;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.EventSettings;
using static Veltelio.IndoorPositioning.Events;
using DeviceType = Veltelio.UnityWebService.VeltelioTouchClient.DeviceType;
using static Veltelio.IndoorPositioning.Logging;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// The positioning engine: holds the project's zones, beacons, trackers and mounted devices
    /// (built by Rehash from the Unity answers), takes the signals trackers get from beacons, and
    /// places each tracker in a zone with the multilateration of its base class.
    /// </summary>
    public class IndoorPositioning : Multilateration, IIndoorPositioning
    {
        /// <summary>
        /// A tracker (Id) heard a beacon (ParentId) at Signal dBm.
        /// </summary>
        public class DeviceSignalUpdate
        {
            /// <summary>
            /// The tracker's serial; it is upper-cased before lookup, so it matches the keys Rehash
            /// builds from serials in any case.
            /// </summary>
            public string Id { get; set; }
            public string ParentId { get; set; }
            /// <summary>
            /// The raw value as received; OnDeviceSignalUpdate adds the beacon's calibration before
            /// storing it.
            /// </summary>
            public int Signal { get; set; }
        }

        /// <summary>
        /// Per-id quiet period for unknown-device messages; see ShouldComplainAboutUnknownDevice.
        /// </summary>
        private static readonly TimeSpan ComplainInterval = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Holds the per-id time of the last unknown-device complaint; it is shared through
        /// GetTemporarySettings and guarded by locking this object.
        /// </summary>
        private readonly TemporarySettings _temporarySettings = new TemporarySettings();
        /// <summary>
        /// Replaced as a whole by each Rehash; only the wandering lookup reads it here.
        /// </summary>
        private List<EventParameters> _eventParameters = new List<EventParameters>();

        /// <summary>
        /// Keyed by upper-cased serial, like every device collection below; Rehash swaps in new
        /// dictionaries rather than editing these.
        /// </summary>
        public IDictionary<string, MountedDevice> MountedDevices { get; set; } = new ConcurrentDictionary<string, MountedDevice>();
        public IDictionary<string, MountedDevice> ReceiverDevices { get; set; } = new ConcurrentDictionary<string, MountedDevice>();
        public IDictionary<string, MountedDevice> PwsrDevices { get; set; } = new ConcurrentDictionary<string, MountedDevice>();
        public IDictionary<string, Tracker> Trackers { get; set; } = new ConcurrentDictionary<string, Tracker>();
        public IReadOnlyDictionary<string, Beacon> AllBeacons { get; set; } = new Dictionary<string, Beacon>();
        /// <summary>
        /// Only beacons with a zone and a valid position; GetPositionAsync uses just these readings
        /// for positioning.
        /// </summary>
        public IReadOnlyDictionary<string, Beacon> PosBeacons { get; private set; } = new Dictionary<string, Beacon>();
        public Dictionary<string, Beacon> DoorControlBeacons { get; set; } = new Dictionary<string, Beacon>();
        /// <summary>
        /// Tracker lookup by Unity device id, rebuilt from the trackers on each Rehash.
        /// </summary>
        public Dictionary<Guid, Tracker> ClientMobileStationsByDeviceId { get; set; } = new Dictionary<Guid, Tracker>();
        /// <summary>
        /// Only zones that have cubes in their map; these are the zones the base class can place a
        /// position in.
        /// </summary>
        public IReadOnlyDictionary<Guid, Zone> PositionZones { get; set; } = new Dictionary<Guid, Zone>();
        public IReadOnlyDictionary<Guid, Zone> AllZones { get; set; } = new Dictionary<Guid, Zone>();
        /// <summary>
        /// Keeps the object across rehashes, so readings collected before a rehash remain.
        /// </summary>
        public ReadingRepository Readings { get; } = new ReadingRepository();

        /// <summary>
        /// Rebuilds every collection from scratch and assigns them only after the loop. Until then
        /// the loop still reads the previous Trackers, AllBeacons and MountedDevices, which it
        /// needs in order to reuse their objects.
        /// </summary>
        public async Task Rehash(GetZoneChildrenResponse cubeMapData, GetDevicesResponse devicesOnProject, List<EventParameters> ipsEventParameters)
        {
            // A null answer gives no zones; ToDictionary below throws if two zones share an id.
            var zones = (cubeMapData?.Children ?? new List<ZoneChild>()).Select(z => new Zone(z)).ToList();
            var allZones = zones.ToDictionary(z => z.Id);
            var positionZones = zones.Where(z => z.Map != null && z.Map.Any()).ToDictionary(z => z.Id);

            // Clears the cubes of the previous map before the base class builds a new one from the
            // zones that have cubes.
            CubeCoordinate.Wipe();
            InitializeMapFromZones(positionZones.Values);

            var trackers = new ConcurrentDictionary<string, Tracker>();
            var mounted = new ConcurrentDictionary<string, MountedDevice>();
            var receivers = new ConcurrentDictionary<string, MountedDevice>();
            var pwsr = new ConcurrentDictionary<string, MountedDevice>();
            var beacons = new Dictionary<string, Beacon>();
            var posBeacons = new Dictionary<string, Beacon>();
            var doorBeacons = new Dictionary<string, Beacon>();

            foreach (var device in devicesOnProject?.Devices ?? Enumerable.Empty<DeviceEntry>())
            {
                // Devices are keyed by serial, so one without a serial cannot be looked up and is
                // left out of all collections.
                if (string.IsNullOrWhiteSpace(device.Serial))
                {
                    Log($"Device {device.Name} ({device.DeviceId}) has no serial, skipped", IpsLogLevel.Verbose);
                    continue;
                }

                // Upper-cased so that signal updates with serials in other casing still match.
                var id = device.Serial.ToUpperInvariant();
                switch (KindOf(device))
                {
                    case DeviceKind.Tracker:
                        // An existing tracker is kept, so its state survives a rehash, and
                        // refreshed from the new device entry.
                        var tracker = Trackers.TryGetValue(id, out var old) ? old : new Tracker(device);
                        tracker.Reset(device);
                        tracker.Id = id;
                        // The zones are new objects: a tracker keeps its zone by id.
                        if (tracker.Zone.Value != null)
                            tracker.Zone.Value = allZones.GetValueOrDefault(tracker.Zone.Value.Id);
                        // Any half-finished zone transition is dropped, since it refers to a zone
                        // object from the previous rehash.
                        tracker.ZoneTransitionFilterCounter = null;
                        trackers[id] = tracker;
                        break;
                    case DeviceKind.Beacon:
                        // Zone choice: the device's ZoneId if it names a known zone; otherwise,
                        // with a position, the first cube zone containing it. For example, a cube
                        // at X 0 with width 10 takes X from 0 up to but not including 10; without
                        // a position the zone is null.
                        var zone = device.ZoneId.HasValue && allZones.TryGetValue(device.ZoneId.Value, out var z) ? z
                            : device.XyzPosition == null ? null
                            : positionZones.Values.FirstOrDefault(p => p.Map.Any(c => c.X <= device.XyzPosition.X && device.XyzPosition.X < c.X + c.Width
                                && c.Y <= device.XyzPosition.Y && device.XyzPosition.Y < c.Y + c.Height
                                && c.Z <= device.XyzPosition.Z && device.XyzPosition.Z <= c.Z + c.Depth));
                        // An existing beacon keeps its calibration through Reset; a new beacon
                        // starts with calibration 0.
                        var beacon = AllBeacons.TryGetValue(id, out var oldBeacon) ? oldBeacon : null;
                        if (beacon == null)
                            beacon = new Beacon(device, zone, 0, device.DoorControl?.AntennaMode);
                        else
                            beacon.Reset(device, zone, beacon.Calibration, device.DoorControl?.AntennaMode);
                        beacons[id] = beacon;
                        if (device.DoorControl?.IsEnabled == true)
                            doorBeacons[id] = beacon;
                        // A beacon without a zone or valid position still receives signals through
                        // AllBeacons but is not used for positioning.
                        if (zone != null && beacon.Position.IsValid)
                            posBeacons[id] = beacon;
                        break;
                    // Receivers and pwsr devices get new objects each rehash, unlike mounted
                    // devices, which keep theirs.
                    case DeviceKind.Receiver:
                        receivers[id] = new MountedDevice(device);
                        break;
                    case DeviceKind.Pwsr:
                        pwsr[id] = new MountedDevice(device);
                        break;
                    default:
                        // The existing object is reused and only its Device entry is replaced.
                        mounted[id] = MountedDevices.TryGetValue(id, out var oldDevice) ? oldDevice : new MountedDevice(device);
                        mounted[id].Device = device;
                        break;
                }
            }

            AllZones = allZones;
            PositionZones = positionZones;
            Trackers = trackers;
            // ToDictionary throws if two trackers share a Unity device id.
            ClientMobileStationsByDeviceId = trackers.Values.ToDictionary(t => t.UnityDeviceId);
            MountedDevices = mounted;
            ReceiverDevices = receivers;
            PwsrDevices = pwsr;
            AllBeacons = beacons;
            PosBeacons = posBeacons;
            DoorControlBeacons = doorBeacons;
            // A null list counts as no event parameters, so wandering never turns on.
            _eventParameters = ipsEventParameters ?? new List<EventParameters>();

            Log($"Rehashed: {allZones.Count} zones ({positionZones.Count} with cubes, {CubeCoordinate.Count} cubes), {beacons.Count} beacons ({posBeacons.Count} positioning, {doorBeacons.Count} door control), {trackers.Count} trackers, {mounted.Count} mounted devices, {receivers.Count} receivers, {pwsr.Count} pwsr devices, {_eventParameters.Count} event parameters");
            await Task.CompletedTask;
        }

        private enum DeviceKind
        {
            Mounted,
            Tracker,
            Beacon,
            Receiver,
            Pwsr
        }

        /// <summary>
        /// Device types not named here, including any added later, are treated as mounted devices.
        /// </summary>
        private static DeviceKind KindOf(DeviceEntry device)
        {
            switch (device.Type)
            {
                case DeviceType.Tracker:
                case DeviceType.TrackerLargeButton:
                case DeviceType.TrackingTag:
                    return DeviceKind.Tracker;
                case DeviceType.Beacon:
                    return DeviceKind.Beacon;
                case DeviceType.AlarmReceiver:
                case DeviceType.UnclassifiedPoEDevice:
                    return DeviceKind.Receiver;
                case DeviceType.UnclassifiedPwsrDevice:
                    return DeviceKind.Pwsr;
                default:
                    return DeviceKind.Mounted;
            }
        }

        /// <summary>
        /// Records the beacon's own network signal and sighting time; this is not a tracker reading
        /// and does not affect positioning.
        /// </summary>
        public void BeaconSignalUpdated(string id, sbyte signal, string origin)
        {
            if (!AllBeacons.TryGetValue(id, out var beacon))
            {
                if (ShouldComplainAboutUnknownDevice(id))
                    LogWarning($"Signal update from unknown beacon {id} ({origin})");
                return;
            }

            // Server time is used, not the sender's clock.
            beacon.BelretorLastSeen = ServerTime.UtcNow;
            beacon.NetworkSignalStrength = signal;
            beacon.UpdateSeenAndFirstSeen();
        }

        public void BeaconBatteryUpdated(BeaconBatteryUpdate e)
        {
            if (!AllBeacons.TryGetValue(e.Id, out var beacon))
            {
                if (ShouldComplainAboutUnknownDevice(e.Id))
                    LogWarning($"Battery update from unknown beacon {e.Id}");
                return;
            }

            // Fire-and-forget: the traffic server write runs in the background, so its failure
            // does not reach the caller.
            Veltelio.Utils.CommonStd.Tasks.AsyncHelper.RunBackgroundTaskPreserveScope(() => Program.TrafficServerClient.WriteDeviceStateChangesAsync(beacon.Guid, e.TimeUtc, batteryLevel: e.BatteryPercentage));
        }

        /// <summary>
        /// Positions only from positioning beacons; null when there are none, and possibly null or
        /// zoneless if both calculation and fallback fail.
        /// </summary>
        public async Task<ProbableZonePosition> GetPositionAsync(CalculationUpdate debugReport, Tracker tracker)
        {
            var readings = new ReadingList(Readings.GetReadingsPerBeacon(tracker).Where(r => PosBeacons.ContainsKey(r.Beacon.Id)));
            // Readings are listed strongest first for the debug stream, including when the list is
            // empty.
            debugReport.Readings = readings.OrderByDescending(r => r.SignalStrength).Select(r => $"{r.Beacon.Name} {r.SignalStrength} dBm {r.DistanceFromBeacon:F1} m floor {r.Beacon.Floor}").ToList();
            if (!readings.Any())
            {
                debugReport.Notes.Add("No readings from positioning beacons");
                return null;
            }

            var floor = GetFloor(tracker, readings);
            var strongest = readings.Strongest;

            ProbableZonePosition position;
            // Wall buffer rule: with StayWithStrongestSignal on, a tracker within WallBuffer
            // metres of the strongest beacon is placed at that beacon in its zone. For example,
            // with a buffer of 1.5 and a reading 1.2 m away, the calculation is skipped.
            if (Program.Configuration.Settings.StayWithStrongestSignal && strongest.DistanceFromBeacon <= Program.Configuration.Settings.WallBuffer && strongest.Beacon.Zone != null)
            {
                debugReport.Notes.Add($"Within the wall buffer of {strongest.Beacon.Name}: its zone");
                position = new ProbableZonePosition(strongest.Beacon.Position.X, strongest.Beacon.Position.Y, null, strongest.Beacon.Zone);
            }
            else
            {
                // A copy: the calculation hands out its cached result again for the same readings,
                // and the zone transition filter changes the zone of the position it gets.
                position = TryGetPositionUsingProbabilityDistribution(tracker, readings, floor)?.Clone();
                // The fallback runs only when the distribution gives no position or a position
                // without a zone; if it fails too, that result stands.
                if (position?.Zone == null && TryGetPositionFallback(readings, out var fallback, tracker, floor))
                {
                    debugReport.Notes.Add("Probability distribution found no zone, used the fallback");
                    position = fallback;
                }
            }

            // The time marks the calculation, and OnDeviceSignalUpdate later compares it with
            // Interval.
            if (position != null)
                position.Time = ServerTime.UtcNow;
            await Task.CompletedTask;
            return position;
        }

        /// <summary>
        /// The floor whose beacons the tracker hears best, each reading weighing 1/d² raised to
        /// FLOOR_SIGNAL_WEIGHT; the floor of the tracker's zone counts FLOOR_STICKYNESS times, so a
        /// tracker changes floor only when another floor clearly wins.
        /// </summary>
        private int? GetFloor(Tracker tracker, ReadingList readings)
        {
            // Worked example with weight 1: floor 1 beacon at 2 m scores 0.25 and floor 2 beacon
            // at 1 m scores 1. If the tracker is on floor 1 with stickiness 5, floor 1 scores 1.25
            // and stays.
            var settings = Program.Configuration.Settings;
            var lastFloor = tracker.Zone.Value?.Floor;
            var scores = readings
                .GroupBy(r => r.Beacon.Floor)
                .Select(g => (floor: g.Key, score: g.Sum(r => Math.Pow(1 / (r.DistanceFromBeacon * r.DistanceFromBeacon), settings.FloorSignalWeight))
                                                   * (g.Key == lastFloor ? settings.FloorStickyness : 1)))
                .OrderByDescending(s => s.score)
                .ToList();

            // The report is kept on the tracker, so the last floor decision can be inspected after
            // the call.
            tracker.FloorReport = new Tracker.FloorCalculationReport
            {
                StrongestSignal = readings.Strongest,
                Scores = scores.Select(s => $"Floor {s.floor}: {s.score:F3}").ToList(),
                WinningFloor = scores.FirstOrDefault().floor
            };
            // Called only with readings, so a floor group always exists; a null Floor is a group
            // of its own.
            return tracker.FloorReport.WinningFloor;
        }

        /// <summary>
        /// Returns the position, possibly replaced by a wandering beacon's, the alarm state
        /// changes, and when the timers next change.
        /// </summary>
        public async Task<(ProbableZonePosition, List<(AlarmTypeCodes, AlarmStateCodes)> stateUpdates, TimeSpan? updateTimeout)> GetWanderingAsync(CalculationUpdate debugReport, ProbableZonePosition position, Tracker tracker)
        {
            var updates = new List<(AlarmTypeCodes, AlarmStateCodes)>();
            TimeSpan? updateTimeout = null;
            var now = ServerTime.UtcNow;
            var offset = Program.Configuration.Settings.WanderingSensitivityThresholdOffset;

            // The wandering beacons that hear the tracker above their threshold, strongest first.
            var wanderingReadings = Readings.GetReadingsPerBeacon(tracker)
                .Where(r => r.Beacon.WanderingSignalThreshold.HasValue && r.SignalStrength >= r.Beacon.WanderingSignalThreshold.Value + offset)
                .OrderByDescending(r => r.SignalStrength)
                .ToList();

            // Wandering counts while one of the tracker's wandering parameters is active; the next
            // start or end of their timers is when to look again.
            var parameters = GetWanderingParameters(tracker).ToList();
            // Only a change strictly after now gives a timeout; otherwise it stays null.
            var change = EventSettings.TryGetEarliestChange(parameters.Where(p => p.EventSettings.Timers != null).SelectMany(p => p.EventSettings.Timers), now);
            if (change.HasValue && change.Value > now)
                updateTimeout = change.Value - now;
            // With no parameter inside business hours, wandering is ignored even if readings cross
            // the threshold.
            var wandering = parameters.Any(p => p.EventSettings.IsInsideBusinessHours(now)) ? wanderingReadings.FirstOrDefault() : null;

            // Changes are sent only on transitions: On when not already on, Off only when it was
            // on.
            var state = tracker.GetAlarmState(AlarmTypeCodes.WanderingAlarm);
            if (wandering != null)
            {
                debugReport.Notes.Add($"Wandering at {wandering.Beacon.Name} ({wandering.SignalStrength} dBm, threshold {wandering.Beacon.WanderingSignalThreshold + offset})");
                if (state != AlarmStateCodes.On)
                    updates.Add((AlarmTypeCodes.WanderingAlarm, AlarmStateCodes.On));
                // The override places the tracker at the wandering beacon, and the zone filter in
                // UpdatePositionAsync still applies to it.
                if (wandering.Beacon.WanderingOverridesPositioning)
                    position = new ProbableZonePosition(wandering.Beacon.Position.X, wandering.Beacon.Position.Y, null, wandering.Beacon.Zone) { Time = now };
            }
            else if (state == AlarmStateCodes.On)
            {
                updates.Add((AlarmTypeCodes.WanderingAlarm, AlarmStateCodes.Off));
            }

            await Task.CompletedTask;
            return (position, updates, updateTimeout);
        }

        /// <summary>
        /// The enabled wandering parameters of this tracker: its own, and those for every device in
        /// its placement zone or the nearest parent zone that has the wandering event.
        /// </summary>
        private IEnumerable<EventParameters> GetWanderingParameters(Tracker tracker)
        {
            // A parameter applies if it names this tracker, or has no device and names the home
            // zone or the event zone found from it.
            var homeZone = tracker.DevicePlacementZoneId;
            var eventZone = AllZones.FindEventZone(homeZone, AlarmTypeCodes.WanderingAlarm);
            return _eventParameters.Where(p => p.AlarmType == AlarmTypeCodes.WanderingAlarm
                                               && p.EventSettings.EventEnabled
                                               && (p.DeviceId == tracker.UnityDeviceId
                                                   || p.DeviceId == null && (p.ZoneId == homeZone || p.ZoneId == eventZone?.Id)));
        }

        /// <summary>
        /// Returns true at most once per id every ten minutes. For example, calls at 0, 3 and 10
        /// minutes return true, false and true, since exactly ten minutes is not less than the
        /// interval.
        /// </summary>
        public bool ShouldComplainAboutUnknownDevice(string id)
        {
            lock (_temporarySettings)
            {
                var now = ServerTime.UtcNow;
                if (_temporarySettings.UnknownDevicesComplainedAbout.TryGetValue(id, out var last) && now - last < ComplainInterval)
                    return false;
                // Each new id adds an entry, and entries are never removed here.
                _temporarySettings.UnknownDevicesComplainedAbout[id] = now;
                return true;
            }
        }

        public async Task OnDeviceSignalUpdate(DeviceSignalUpdate deviceSignalUpdate)
        {
            // Null ids become empty strings, which never match because Rehash skips devices
            // without a serial.
            var trackerId = deviceSignalUpdate.Id?.ToUpperInvariant() ?? "";
            var beaconId = deviceSignalUpdate.ParentId?.ToUpperInvariant() ?? "";
            if (!Trackers.TryGetValue(trackerId, out var tracker))
            {
                if (ShouldComplainAboutUnknownDevice(trackerId))
                    Log($"Signal from unknown tracker {deviceSignalUpdate.Id}", IpsLogLevel.Verbose);
                return;
            }

            if (!AllBeacons.TryGetValue(beaconId, out var beacon))
            {
                if (ShouldComplainAboutUnknownDevice(beaconId))
                    Log($"{tracker} heard unknown beacon {deviceSignalUpdate.ParentId}", IpsLogLevel.Verbose);
                return;
            }

            var now = ServerTime.UtcNow;
            // The calibration shifts the raw value; for example, -72 with calibration 4 is stored
            // as -68.
            var reading = new Reading(beacon, deviceSignalUpdate.Signal + beacon.Calibration, now);
            Readings.Add(tracker, reading);

            await StreamingSubscriptions.For(tracker.UnityDeviceId, StreamingTarget.ListenType.SignalUpdate)
                .WriteStreamUpdate(new SignalUpdate { DeviceId = tracker.UnityDeviceId, BeaconId = beacon.Id, BeaconName = beacon.Name, Signal = reading.SignalStrength, TimeUtc = now });

            // The reading is stored and streamed every time, but the position is recalculated at
            // most once per Interval since the last position time. A tracker with no position yet
            // is always calculated.
            if (tracker.PositionTime.HasValue && now - tracker.PositionTime.Value < Program.Configuration.Settings.Interval)
                return;

            await UpdatePositionAsync(tracker);
        }

        /// <summary>
        /// Calculates the tracker's position, checks wandering, filters the zone transition and
        /// reports the result (the tracker reports a zone change to the traffic server).
        /// </summary>
        private async Task UpdatePositionAsync(Tracker tracker)
        {
            // Gathers notes from every step and is streamed to CalculationUpdate subscribers at
            // the end.
            var debugReport = new CalculationUpdate(tracker.UnityDeviceId) { TimeUtc = ServerTime.UtcNow };
            var position = await GetPositionAsync(debugReport, tracker);
            List<(AlarmTypeCodes, AlarmStateCodes)> stateUpdates;
            (position, stateUpdates, _) = await GetWanderingAsync(debugReport, position, tracker);

            // The status always goes to the tracker, so wandering state changes are sent even
            // without a position.
            var fields = TrackerFields.Status;
            var oldZone = tracker.Zone.Value;
            if (position != null)
            {
                debugReport.Position = position.ToString();
                debugReport.CalculatedZone = position.Zone?.Name;
                // May replace position.Zone with the current zone, so CalculatedZone and Zone in
                // the report can differ.
                ZoneTransitionFilter(position, tracker, debugReport);
                debugReport.Zone = position.Zone?.Name;
                fields |= TrackerFields.Xyz | TrackerFields.PositionTime | TrackerFields.Zone;
            }

            // Without a position, the old zone and position time are passed back unchanged.
            await tracker.UpdateAsync(fields, position, position?.Zone ?? oldZone, position?.Time ?? tracker.PositionTime, null, null, stateUpdates);

            // Read after UpdateAsync, since the tracker sets its own zone there; zone change
            // handling follows only when it actually changed.
            var newZone = tracker.Zone.Value;
            if (newZone != oldZone)
                await OnZoneChangedAsync(tracker, oldZone, newZone);

            await StreamingSubscriptions.For(tracker.UnityDeviceId, StreamingTarget.ListenType.CalculationUpdate).WriteStreamUpdate(debugReport);
            await StreamingSubscriptions.For(tracker.UnityDeviceId, StreamingTarget.ListenType.DeviceUpdate).WriteStreamUpdate(new DeviceUpdate
            {
                DeviceId = tracker.UnityDeviceId,
                Zone = newZone?.Name,
                Position = tracker.Position?.ToString(),
                Alarms = tracker.GetAllActiveAlarms().Select(a => $"{a.Item1}:{a.Item2}").ToList()
            });
        }

        /// <summary>
        /// Handles an exit and an entry, in that order, for the same move.
        /// </summary>
        private async Task OnZoneChangedAsync(Tracker tracker, Zone oldZone, Zone newZone)
        {
            Log($"{tracker} moved from {oldZone?.Name ?? "<none>"} to {newZone?.Name ?? "<none>"}");

            var whereAmI = Program.Configuration.Settings.WhereAmI;
            // WhereAmI selects exit, enter or both telemetry messages, and Off or a missing client
            // sends none.
            if (Program.TrafficServerClient != null && whereAmI != InOut.Off)
            {
                var changes = new List<(string title, Zone zone)>();
                if (oldZone != null && (whereAmI == InOut.Exit || whereAmI == InOut.All))
                    changes.Add(("ZoneExit", oldZone));
                if (newZone != null && (whereAmI == InOut.Enter || whereAmI == InOut.All))
                    changes.Add(("ZoneEnter", newZone));
                foreach (var (title, zone) in changes)
                {
                    await Program.TrafficServerClient.WriteTelemetry(new TelemetryInfo(title)
                    {
                        Properties = new Dictionary<string, string>
                        {
                            { "Device Id", tracker.UnityDeviceId.ToString() },
                            { "Device name", tracker.Name },
                            { "Zone Id", zone.Id.ToString() },
                            { "Zone name", zone.Name }
                        }
                    });
                }
            }

            // Automatic presence: a tracker entering a zone with an active alarm is present there.
            if (Program.EventHandler != null && Program.Configuration.Settings.AutomaticPresence.HasFlag(AutomaticPresenceFlag.OnAlarms))
            {
                // Presence from the old zone is dropped before any new presence is registered.
                if (oldZone != null)
                    Program.EventHandler.DeactivateAutoPresenceFromTracker(oldZone.Id, tracker.UnityDeviceId);
                // Presence registers only when at least one of the tracker's button alarm types is
                // On in the new zone.
                if (newZone != null && tracker.ButtonAlarmTypeCodes.Any(type => Program.EventHandler.GetEventStateFromZone(newZone.Id, type)?.State == AlarmStateCodes.On))
                    Program.EventHandler.RegisterAutoPresenceFromTracker(newZone.Id, tracker.UnityDeviceId, true);
            }
        }

        /// <summary>
        /// A null action is treated as an emergency press throughout, including the log line.
        /// </summary>
        public async Task TriggerAlarmOnDevice(string id, EventTriggerAction? triggerAction = null)
        {
            if (!Trackers.TryGetValue(id.ToUpperInvariant(), out var tracker))
            {
                if (ShouldComplainAboutUnknownDevice(id))
                    LogWarning($"Alarm triggered on unknown device {id}");
                return;
            }

            // The tracker's own event triggers say which event and state an action sets; without
            // them a press sets patient signal on and a cancel resets it.
            var triggers = tracker.Device.EventTriggers?
                .Where(t => t.TriggerAction == (triggerAction ?? EventTriggerAction.EmergencyPressed) && t.EventType.HasValue && t.EventState.HasValue)
                .Select(t => (t.EventType.Value, t.EventState.Value))
                .ToList();
            // Fallback when the device has no matching triggers: a cancel resets each button alarm
            // type, and any other action sets it on.
            if (triggers == null || !triggers.Any())
            {
                var state = triggerAction == EventTriggerAction.EmergencyCanceled ? AlarmStateCodes.Reset : AlarmStateCodes.On;
                triggers = tracker.ButtonAlarmTypeCodes.Select(type => (type, state)).ToList();
            }

            Log($"{tracker}: {triggerAction ?? EventTriggerAction.EmergencyPressed} => {string.Join(", ", triggers.Select(t => $"{t.Item1}:{t.Item2}"))}");
            // Only status and state changes are sent; position and zone arguments are null.
            await tracker.UpdateAsync(TrackerFields.Status, null, null, null, null, null, triggers);
        }

        /// <summary>
        /// Keeps a tracker in its zone until the new zone has been calculated often enough in a row:
        /// leaving a sticky room takes PRESENCE_TIME / INTERVAL positions, other zones one. A
        /// position outside every zone keeps the last zone.
        /// </summary>
        public void ZoneTransitionFilter(ProbableZonePosition position, Tracker tracker, CalculationUpdate debugReport)
        {
            var current = tracker.Zone.Value;
            // CurrentZone keeps the raw calculated zone, while Zone stays as filtered.
            tracker.CurrentZone.Value = position.Zone;

            if (position.Zone == null)
            {
                debugReport.Notes.Add($"Outside every zone, stays in {current?.Name ?? "<none>"}");
                position.Zone = current;
                return;
            }

            // A tracker with no zone takes the first calculated zone at once, and returning to the
            // current zone clears any pending transition.
            if (current == null || position.Zone == current)
            {
                tracker.ZoneTransitionFilterCounter = null;
                return;
            }

            var counter = tracker.ZoneTransitionFilterCounter;
            // Counting restarts at 1 whenever a different candidate zone appears, so only
            // consecutive sightings count.
            if (counter?.Zone == position.Zone)
                counter.Counter++;
            else
                tracker.ZoneTransitionFilterCounter = counter = new ZoneTransitionFilterCounter { Zone = position.Zone, Counter = 1 };

            var settings = Program.Configuration.Settings;
            // Example: PresenceTime 30 s and Interval 5 s need 6 sightings to leave a sticky room.
            // An interval under one second counts as one second, and at least one sighting is
            // always needed.
            var needed = current.IsStickyRoom
                ? Math.Max(1, (int)(settings.PresenceTime.TotalSeconds / Math.Max(1, settings.Interval.TotalSeconds)))
                : 1;

            if (counter.Counter < needed)
            {
                debugReport.Notes.Add($"Stays in {current.Name}: {position.Zone.Name} seen {counter.Counter} of {needed} times");
                position.Zone = current;
                return;
            }

            // The transition passes: position keeps the new zone, and the tracker takes it in
            // UpdateAsync.
            tracker.ZoneTransitionFilterCounter = null;
        }

        /// <summary>
        /// Returns the same object ShouldComplainAboutUnknownDevice locks on, not a copy.
        /// </summary>
        public TemporarySettings GetTemporarySettings()
        {
            return _temporarySettings;
        }
    }
}
