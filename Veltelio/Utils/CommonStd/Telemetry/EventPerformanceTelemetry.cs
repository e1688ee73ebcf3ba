/*
 * An Insights timer that, on dispose, sends one event with its count, duration and checkpoint text
 * if the summary passes a filter. A static map shared by every instance remembers the count and
 * time of the last event sent for each tenant and name. When IsValid is false, nothing is sent.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

using Veltelio.Utils.CommonStd.OperationContext;
using Veltelio.Utils.CommonStd.Telemetry;

namespace Veltelio.Utils.CommonStd.Telemetry {
    public class EventPerformanceTelemetry : Insights {
        /// <summary>
        /// Keys are the tenant id and the name joined by an underscore, compared
        /// case-insensitively.
        /// </summary>
        private static readonly ConcurrentDictionary<string, TelemetryValue> LastValue = new ConcurrentDictionary<string, TelemetryValue>(StringComparer.InvariantCultureIgnoreCase);

        private readonly PerformanceTelemetryOptions _options;
        private readonly DateTime _createdTimeUtc;

        private class TelemetryValue {
            public DateTime TimestampUtc { get; set; }
            public int Count { get; set; }
        }

        public bool IsValid { get; set; } = true;

        public EventPerformanceTelemetry(string name, PerformanceTelemetryOptions options = null) : base(name) {
            _createdTimeUtc = DateTime.UtcNow;
            _options = options ?? new PerformanceTelemetryOptions();
        }

        protected override void OnSummary(string name, int totalCount, TimeSpan totalDuration) {
            if (!IsValid)
                return;

            base.OnSummary(name, totalCount, totalDuration);
            var now = DateTime.UtcNow;
            var key = $"{OperationContext.OperationContext.TenantId}_{name}";
            var lastValue = LastValue.TryGetValue(key, out var found) ? found : null;

            // The duration test is false when its option is null. With a threshold of 10 and a
            // last sent count of 3, a new count of 3 fails this test and a count of 4 passes.
            var canShowWhenTimeAndCount =
                !_options.OnlyCollectWhenValueGreaterOrEquals.HasValue
                || totalCount >= _options.OnlyCollectWhenValueGreaterOrEquals
                || (lastValue != null && totalCount != lastValue.Count)
                || totalDuration >= _options.AlwaysCollectWhenDurationIsGreaterOrEquals;

            // A summary that fails the test above is still sent when the key has no record, or
            // when the interval (60 minutes if unset) has passed since the last event.
            var canShowWhenEvery60Minutes =
                lastValue == null
                || now - lastValue.TimestampUtc >= (_options.AlwaysCollectInterval ?? TimeSpan.FromMinutes(60));

            var doShow = canShowWhenTimeAndCount || canShowWhenEvery60Minutes;

            if (doShow) {
                LastValue[key] = new TelemetryValue {
                    TimestampUtc = now,
                    Count = totalCount
                };

                Metrics["Count"] = totalCount;
                Metrics["Duration"] = Math.Round(totalDuration.TotalMilliseconds);

                if (Checkpoints.Any()) {
                    // Gives text such as "Load Dur: 12ms Cnt: 5 | " for each checkpoint; Insights
                    // clears its checkpoints only after OnSummary returns, so they are still
                    // present here.
                    var checkpointsText = Checkpoints.Aggregate(string.Empty, (text, checkpoint) => text + $"{checkpoint.CheckpointText} Dur: {(int)checkpoint.Duration.TotalMilliseconds}ms Cnt: {checkpoint.Count} | ");
                    Properties["Checkpoints"] = checkpointsText;
                }

                // The event is stamped with the creation time, not the time it is sent.
                Telemetry.Event(Name, Properties, Metrics, _createdTimeUtc);
            }
        }
    }
}
