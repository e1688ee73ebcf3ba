using System;
using System.Collections.Concurrent;
using System.Linq;
using Veltelio.IndoorPositioning.Core;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// The readings of each tracker within the last TimeFrame (setting TIME_FRAME).
    /// </summary>
    public class ReadingRepository
    {
        private readonly ConcurrentDictionary<string, ReadingList> _readings = new ConcurrentDictionary<string, ReadingList>();

        private static TimeSpan TimeFrame => Program.Configuration.Settings.TimeFrame;

        public void Add(Tracker tracker, Reading reading)
        {
            var list = _readings.GetOrAdd(tracker.Id, _ => new ReadingList());
            lock (list)
            {
                list.Add(reading);
                list.RemoveAll(r => r.Time < reading.Time - TimeFrame);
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
        /// One reading per beacon within the time frame: its mean signal at the time of its latest
        /// reading, so a beacon heard once more does not outweigh the others.
        /// </summary>
        public ReadingList GetReadingsPerBeacon(Tracker tracker)
        {
            return new ReadingList(GetReadings(tracker)
                .GroupBy(r => r.Beacon)
                .Select(g => new Reading(g.Key, Math.Round(g.Average(r => r.SignalStrength), 1), g.Max(r => r.Time))));
        }
    }
}
