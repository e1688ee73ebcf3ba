/*
 * Counts events in one-second buckets and reports the average per second over the last sixty
 * closed seconds at most; Increment and Value both run Tick first to close every second that has
 * passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Veltelio.Utils.CommonStd.Localization;

namespace Veltelio.Utils.CommonStd {
    public class MinuteStatTracker {
        private const int DataLimit = 60;
        private readonly List<long> _data = new List<long>(DataLimit);
        private long _currentCount;
        private long _lastSecond;

        public void Increment(int count = 1) {
            for (var i = 0; i < count; i++) {
                Tick();
                Interlocked.Increment(ref _currentCount);
            }
        }
        
        private void Tick() {
            var currentSecond = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;
            // Each elapsed second adds one slot, with the pending count in the first and zeros in
            // the rest: last at second 100 and now at 103 adds the pending count, then 0, then 0.
            var lastSec = Interlocked.Exchange(ref _lastSecond, currentSecond);
            var secondsDiff = currentSecond - lastSec;
            if (secondsDiff <= 0)
                return;
            lock (_data) {
                // A gap of sixty seconds or more leaves nothing recent, so the history and the
                // pending count are dropped.
                if (secondsDiff >= DataLimit) {
                    _data.Clear();
                    Interlocked.Exchange(ref _currentCount, 0);
                    return;
                }

                for (long i = 0; i < secondsDiff; i++) {
                    if (_data.Count == DataLimit)
                        _data.RemoveAt(0);
                    _data.Add(Interlocked.Exchange(ref _currentCount, 0));
                }
            }
        }

        public string Average => Value.ToString("0.0", Translation.VeltelioCulture);

        /// <summary>
        /// Only closed seconds are averaged, so the current partial second is excluded, and an
        /// empty history reads as 0.
        /// </summary>
        public double Value {
            get {
                Tick();
                // ReSharper disable once InconsistentlySynchronizedField
                lock (_data)
                    return _data.Count == 0 ? 0 : _data.Average();
            }
        }
    }
}
