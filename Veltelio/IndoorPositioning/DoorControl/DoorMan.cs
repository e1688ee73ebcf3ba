using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veltelio.IndoorPositioning.BelretorClient;
using Veltelio.IndoorPositioning.Core;
using Veltelio.IndoorPositioningSystem.Host;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.Tasks;

namespace Veltelio.IndoorPositioning.DoorControl
{
    /// <summary>
    /// Door control: a door-control beacon opens for the trackers placed in its zone (or the zone
    /// above it). Trackers sharing the same doors and parameters form a door group. For backend
    /// doors the desired state is one device relay entry per backend tracker (the relay only hears
    /// those), kept in sync with the relay entries the backend holds; Climax doors are decided per
    /// report instead.
    /// </summary>
    public class DoorMan
    {
        private const string Requester = "DoorMan";
        private static readonly TimeSpan SyncInterval = TimeSpan.FromSeconds(30);

        /// <summary>Relay output set while a member is within the radius ("Change").</summary>
        private const RelayState EnterAction = RelayState.Relay2;
        private const RelayState LeaveAction = RelayState.None;
        private const byte EntryPriority = 0;

        public class DoorGroup
        {
            public int Id { get; set; }
            public byte Priority { get; set; }
            public RelayState State { get; set; }
            public int TypeOffset { get; set; }
            public List<string> Doors { get; set; }
            public List<Tracker> Trackers { get; set; }
        }

        public record DoorEntry(ulong RelayEntryIdentifier, RelayEntryType Type, sbyte SignalRadius, byte Priority,
            TimeSpan OnEnterRadiusDelay, RelayState OnEnterRadiusAction, TimeSpan OnLeaveRadiusDelay, RelayState OnLeaveRadiusAction);

        public class DoorState
        {
            public string BeaconId { get; set; }
            public List<DoorEntry> Devices { get; set; }
            public DateTime Time { get; set; }
        }

        private readonly DoubleAsyncTask _sync;
        private readonly ConcurrentDictionary<string, DoorState> _current = new(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, string> _lastError = new(StringComparer.OrdinalIgnoreCase);

        public DoorMan()
        {
            _sync = new DoubleAsyncTask(SyncAsync);
            ProjectData.Global.RehashingCompleted += (_, _) => _sync.Poke();
            _sync.AutoPoke = SyncInterval;
            _sync.Poke();
        }

        /// <summary>Per door beacon, the relay entries it should hold.</summary>
        public List<DoorState> DesiredState { get; private set; } = new();

        /// <summary>Per door beacon, the relay entries the backend reported at the last read.</summary>
        public List<DoorState> CurrentState => _current.Values.ToList();

        /// <summary>Per door beacon, the door groups that open it.</summary>
        public Dictionary<string, List<DoorGroup>> DesiredStateInputData { get; private set; } = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>Null until the groups were first calculated.</summary>
        public List<DoorGroup> DeviceGroupsMembership { get; private set; }

        /// <summary>
        /// Forgets what the backend holds for one door (or all with null), so the next sync reads
        /// the relay entries again and writes what differs.
        /// </summary>
        public void ForceSync(string beaconId)
        {
            if (beaconId == null)
            {
                _current.Clear();
            }
            else
            {
                _current.TryRemove(beaconId, out _);
            }

            _sync.Poke();
        }

        /// <summary>
        /// A Climax door reports each tracker it hears: the door should change state when the
        /// tracker belongs to one of its door groups and is heard within the door's radius.
        /// </summary>
        public bool ShouldYouChangeStateOnClimaxDoor(Beacon beacon, Tracker tracker, int signalStrength)
        {
            if (beacon == null || tracker == null || !DesiredStateInputData.TryGetValue(beacon.Id, out var groups))
            {
                return false;
            }

            var group = groups.FirstOrDefault(g => g.Trackers.Any(t => t.Id == tracker.Id));
            if (group == null || signalStrength < SignalRadius(beacon, group.TypeOffset))
            {
                return false;
            }

            Logging.Log($"DoorMan: Climax door {beacon.Name} ({beacon.Id}) should change state for {tracker.Name} ({tracker.Id}) at {signalStrength} dBm", IpsLogLevel.Verbose);
            return true;
        }

        public string ReportCurrentState(string beaconId)
        {
            var desired = DesiredState.FirstOrDefault(v => string.Equals(v.BeaconId, beaconId, StringComparison.OrdinalIgnoreCase));
            if (desired == null)
            {
                return $"DoorMan: {beaconId} is not a door control beacon";
            }

            var report = $"DoorMan: {beaconId} desired {desired.Devices.Count} entries";
            report += _current.TryGetValue(beaconId, out var current)
                ? $", backend held {current.Devices.Count} entries at {current.Time:o}"
                : ", backend entries not read yet";
            if (_lastError.TryGetValue(beaconId, out var error))
            {
                report += $", last error: {error}";
            }

            return report;
        }

        public static string PrintRelayEntry(ulong relayEntryIdentifier, RelayEntryType type)
        {
            if (type == RelayEntryType.Group)
            {
                var mask = (uint)relayEntryIdentifier;
                var groups = Enumerable.Range(0, 32).Where(bit => (mask & (1u << bit)) != 0).Select(bit => bit + 1);
                return $"Group: Site: {relayEntryIdentifier >> 32} Mask: 0x{mask:X8} Groups: {string.Join(",", groups)}";
            }

            var mac = Utils.UlongToMac(relayEntryIdentifier);
            Tracker tracker = null;
            Program.Ips?.Trackers?.TryGetValue(mac, out tracker);
            return $"Device: {mac} ({tracker?.Name ?? "unknown"})";
        }

        /// <summary>
        /// A system key (site in the upper 32 bits, group mask in the lower) from the bytes of a
        /// device property, most significant byte first; null when the bytes can't hold one.
        /// </summary>
        public static ulong? ArrayToBelretorSystemKey(byte[] value)
        {
            if (value == null || value.Length == 0 || value.Length > 8)
            {
                return null;
            }

            return value.Aggregate(0UL, (key, b) => (key << 8) | b);
        }

        /// <summary>DOORCONTROL_THRESHOLD_MODIFICATION_1039 moves the radius for devices of type 1039 (tracker).</summary>
        private static int TypeOffset(Tracker tracker) =>
            tracker.Device.Type == UnityWebService.VeltelioTouchClient.DeviceType.Tracker ? Program.Configuration.Settings.DoorcontrolThresholdModification1039 : 0;

        private static sbyte SignalRadius(Beacon door, int typeOffset) =>
            (sbyte)Math.Clamp((door.Device.DoorControl?.SignalThreshold ?? 0) + typeOffset, sbyte.MinValue, sbyte.MaxValue);

        private static bool OpensFor(Beacon door, Tracker tracker)
        {
            var placement = tracker.DevicePlacementZoneId;
            return placement != null &&
                   (door.Zone?.Id == placement || door.Zone?.ParentZoneId == placement || door.Device.ZoneId == placement);
        }

        /// <summary>
        /// Groups the trackers by the doors that open for them and their parameters, then lists the
        /// relay entries each door should hold.
        /// </summary>
        private void Calculate(IIndoorPositioning ips)
        {
            var doors = ips.DoorControlBeacons.Values.ToList();
            var groups = ips.Trackers.Values
                .Select(t => (tracker: t, doors: doors.Where(d => OpensFor(d, t)).Select(d => d.Id).OrderBy(id => id).ToList(), offset: TypeOffset(t)))
                .Where(v => v.doors.Any())
                .GroupBy(v => (doors: string.Join(",", v.doors), v.offset))
                .OrderBy(g => g.Key.doors).ThenBy(g => g.Key.offset)
                .Select((g, i) => new DoorGroup
                {
                    Id = i + 1,
                    Priority = EntryPriority,
                    State = EnterAction,
                    TypeOffset = g.Key.offset,
                    Doors = g.First().doors,
                    Trackers = g.Select(v => v.tracker).OrderBy(t => t.Id).ToList()
                })
                .ToList();

            var input = doors.ToDictionary(d => d.Id, d => groups.Where(g => g.Doors.Contains(d.Id)).ToList(), StringComparer.OrdinalIgnoreCase);
            var desired = doors.Select(d => new DoorState
            {
                BeaconId = d.Id,
                Time = ServerTime.UtcNow,
                Devices = input[d.Id]
                    .SelectMany(g => g.Trackers.Where(t => t.Device.Tech == DeviceTech.BelreTor).Select(t => new DoorEntry(Utils.MacToUlong(t.Id), RelayEntryType.Device,
                        SignalRadius(d, g.TypeOffset), g.Priority, TimeSpan.Zero, g.State, TimeSpan.Zero, LeaveAction)))
                    .ToList()
            }).ToList();

            DeviceGroupsMembership = groups;
            DesiredStateInputData = input;
            DesiredState = desired;
        }

        private async Task SyncAsync()
        {
            var ips = Program.Ips;
            if (ips?.DoorControlBeacons == null || ips.Trackers == null)
            {
                return;
            }

            Calculate(ips);
            foreach (var desired in DesiredState)
            {
                if (ips.AllBeacons.TryGetValue(desired.BeaconId, out var door) && door.Device.Tech == DeviceTech.Climax)
                {
                    continue;
                }

                try
                {
                    await SyncDoorAsync(desired);
                    _lastError.TryRemove(desired.BeaconId, out _);
                }
                catch (Exception e)
                {
                    _lastError[desired.BeaconId] = e.Message;
                    Logging.LogError($"DoorMan: sync of {desired.BeaconId} failed: {e.Message}");
                }
            }
        }

        private async Task SyncDoorAsync(DoorState desired)
        {
            if (!_current.TryGetValue(desired.BeaconId, out var current))
            {
                current = await ReadCurrentAsync(desired.BeaconId);
            }

            var remove = current.Devices.Where(c => !desired.Devices.Contains(c)).ToList();
            var add = desired.Devices.Where(d => !current.Devices.Contains(d)).ToList();
            if (!remove.Any() && !add.Any())
            {
                return;
            }

            Logging.Log($"DoorMan: {desired.BeaconId} removing {remove.Count} and adding {add.Count} relay entries");
            foreach (var entry in remove)
            {
                await Program.BelretorClient.RemoveRelayEntry(desired.BeaconId, entry.RelayEntryIdentifier, entry.Type, Requester);
            }

            foreach (var entry in add)
            {
                await Program.BelretorClient.AddRelayEntry(desired.BeaconId, entry.RelayEntryIdentifier, entry.Type, entry.SignalRadius,
                    entry.Priority, entry.OnEnterRadiusDelay, entry.OnEnterRadiusAction, entry.OnLeaveRadiusDelay, entry.OnLeaveRadiusAction, Requester);
            }

            await ReadCurrentAsync(desired.BeaconId);
        }

        private async Task<DoorState> ReadCurrentAsync(string beaconId)
        {
            var entries = await Program.BelretorClient.GetRelayEntries(beaconId, Requester);
            if (entries == null)
            {
                _current.TryRemove(beaconId, out _);
                throw new Exception("could not read the relay entries from Belretor");
            }

            var state = new DoorState
            {
                BeaconId = beaconId,
                Time = ServerTime.UtcNow,
                Devices = entries.Select(e => new DoorEntry(e.RelayEntryIdentifier, e.Type, (sbyte)e.SignalRadius, (byte)e.Priority,
                    e.OnEnterRadiusDelay, e.OnEnterRadiusAction, e.OnLeaveRadiusDelay, e.OnLeaveRadiusAction)).ToList()
            };
            _current[beaconId] = state;
            return state;
        }
    }
}
