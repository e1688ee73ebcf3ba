using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veltelio.IndoorPositioning.Core;
using Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
using Veltelio.SmuxClient.Implementation.Extensions;
using Veltelio.UnityWebService.Client;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// A worn device the engine positions. Id is its serial (the id its radio reports), Zone the
    /// zone it was last placed in, CurrentZone the zone of its latest calculated position before
    /// the zone transition filter.
    /// </summary>
    public class Tracker : IMobileStation
    {
        private readonly ConcurrentDictionary<AlarmTypeCodes, AlarmStateCodes> _alarms = new ConcurrentDictionary<AlarmTypeCodes, AlarmStateCodes>();

        public Tracker(DeviceEntry device)
        {
            Reset(device);
        }

        public void Reset(DeviceEntry device)
        {
            Device = device;
            Id = device.Serial;
        }

        public DeviceEntry Device { get; private set; }
        public string Id { get; set; }
        public string Name => Device.Name;
        public Guid UnityDeviceId => Device.DeviceId;
        public Guid? DevicePlacementZoneId => Device.ZoneId;

        public RfStatus? ClimaxState { get; set; }

        public TimedVariable<Zone> Zone { get; } = new TimedVariable<Zone>(null);
        public TimedVariable<Zone> CurrentZone { get; } = new TimedVariable<Zone>(null);

        /// <summary>
        /// The candidate zone of the zone transition filter and how many positions in a row fell in it.
        /// </summary>
        public ZoneTransitionFilterCounter ZoneTransitionFilterCounter { get; set; }

        /// <summary>
        /// Readings below this signal only anchor the search; they are not scored. The tracker's
        /// own indoor tracking threshold when it has one, else MULTILATERATION_MIN_SIGNAL.
        /// </summary>
        public int SignalThresholdForPositioning => Device.IndoorTracking?.IsEnabled == true
            ? Device.IndoorTracking.SignalThreshold
            : (int)Program.Configuration.Settings.MultilaterationMinSignal;

        public Position Position { get; set; }
        public DateTime? PositionTime { get; set; }
        public int? BatteryPercentage { get; private set; }
        public DateTime? BatteryPercentageTime { get; private set; }

        /// <summary>
        /// Floors in order of the floor scores of the last calculation, most likely first.
        /// </summary>
        public string FloorTracker => FloorReport?.Scores == null ? "" : string.Join(", ", FloorReport.Scores);
        public FloorCalculationReport FloorReport { get; set; }

        /// <summary>
        /// The alarm types a button of this tracker raises (its event triggers), else patient signal.
        /// </summary>
        public IReadOnlyList<AlarmTypeCodes> ButtonAlarmTypeCodes
        {
            get
            {
                var types = Device.EventTriggers?.Where(t => t.EventType.HasValue).Select(t => t.EventType.Value).Distinct().ToList();
                return types != null && types.Any() ? types : new List<AlarmTypeCodes> { AlarmTypeCodes.PatientSignal };
            }
        }

        public AlarmStateCodes GetAlarmState(AlarmTypeCodes type) => _alarms.TryGetValue(type, out var state) ? state : AlarmStateCodes.Off;

        public List<(AlarmTypeCodes, AlarmStateCodes)> GetAllActiveAlarms()
        {
            return _alarms.Where(a => a.Value != AlarmStateCodes.Off && a.Value != AlarmStateCodes.Reset)
                .Select(a => (a.Key, a.Value)).ToList();
        }

        /// <summary>
        /// Sets the fields named in <paramref name="fields"/>, then reports the placement and battery
        /// to the traffic server and each alarm state that changed to the event handler.
        /// </summary>
        public async Task UpdateAsync(TrackerFields fields, Position position, Zone zone, DateTime? positionTime,
            int? batteryPercentage, DateTime? batteryPercentageTime, List<(AlarmTypeCodes, AlarmStateCodes)> status)
        {
            if (fields.HasFlag(TrackerFields.Xyz))
                Position = position;
            if (fields.HasFlag(TrackerFields.Zone))
                Zone.Value = zone;
            if (fields.HasFlag(TrackerFields.PositionTime))
                PositionTime = positionTime;
            if (fields.HasFlag(TrackerFields.BatteryPercentage))
                BatteryPercentage = batteryPercentage;
            if (fields.HasFlag(TrackerFields.BatteryPercentageTime))
                BatteryPercentageTime = batteryPercentageTime;

            if ((fields & (TrackerFields.Xyz | TrackerFields.Zone | TrackerFields.BatteryPercentage)) != 0 && Program.TrafficServerClient != null)
            {
                var z = (Position as ZonePosition)?.Z ?? Zone.Value?.AvgZ;
                await Program.TrafficServerClient.WriteDeviceStateChangesAsync(UnityDeviceId, PositionTime ?? ServerTime.UtcNow,
                    batteryLevel: BatteryPercentage, zoneId: Zone.Value?.Id,
                    position: Position == null ? null : new SmuxClient.Implementation.Extensions.Position(Position.X, Position.Y, z));
            }

            if (fields.HasFlag(TrackerFields.Status) && status != null)
            {
                foreach (var (type, state) in status)
                {
                    if (GetAlarmState(type) == state)
                        continue;
                    _alarms[type] = state;
                    Program.EventHandler?.RegisterEventFromTracker(type, state, this);
                }
            }
        }

        public override string ToString()
        {
            return $"{Name} ({Id})";
        }

        public class FloorCalculationReport
        {
            public Reading StrongestSignal { get; set; }
            public List<string> Scores { get; set; }
            public int? WinningFloor { get; set; }
        }
    }
}
