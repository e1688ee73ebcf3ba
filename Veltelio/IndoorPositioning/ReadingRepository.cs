using System;
using System.Collections.Concurrent;
using System.Linq;
using Veltelio.IndoorPositioning.Core;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// The readings of each tracker within the last TimeFrame (setting TIME_FRAME), each signal
    /// filtered per beacon by LinearFilterFactor (setting LINEAR_FILTER_FACTOR).
    /// </summary>
    public class ReadingRepository
    {
        private readonly ConcurrentDictionary<string, ReadingList> _readings = new ConcurrentDictionary<string, ReadingList>();

        private static TimeSpan TimeFrame => Program.Configuration.Settings.TimeFrame;
        private static double LinearFilterFactor => Program.Configuration.Settings.LinearFilterFactor;

        /// <summary>
        /// Keeps factor × the tracker's last filtered signal at the beacon + (1 − factor) × the new
        /// one; a reading with none at its beacon within the time frame is kept as it is.
        /// </summary>
        public void Add(Tracker tracker, Reading reading)
        {
            var list = _readings.GetOrAdd(tracker.Id, _ => new ReadingList());
            lock (list)
            {
                list.RemoveAll(r => r.Time < reading.Time - TimeFrame);
                var last = list.LastOrDefault(r => r.Beacon == reading.Beacon);
                list.Add(last == null ? reading : new Reading(reading.Beacon, LinearFilterFactor * last.SignalStrength + (1 - LinearFilterFactor) * reading.SignalStrength, reading.Time));
            }
        }

        /// <summary>
        /// Every reading of the tracker within the time frame, oldest first.
        /// </summary>
        public ReadingList GetReadings(Tracker tracker)
        {
            if (!_readings.TryGetValue(tracker.Id, out var list))
                return new ReadingList();

            var from = ServerTime.UtcNow - TimeFrame;
            lock (list)
            {
                return new ReadingList(list.Where(r => r.Time >= from));
            }
        }

        /// <summary>
        /// One reading per beacon within the time frame: its latest filtered signal, so a beacon
        /// heard once more does not outweigh the others.
        /// </summary>
        public ReadingList GetReadingsPerBeacon(Tracker tracker)
        {
            return new ReadingList(GetReadings(tracker)
                .GroupBy(r => r.Beacon)
                .Select(g => new Reading(g.Key, Math.Round(g.Last().SignalStrength, 1), g.Last().Time)));
        }
    }
}
