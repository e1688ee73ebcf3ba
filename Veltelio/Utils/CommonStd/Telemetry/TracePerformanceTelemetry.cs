/*
 * Turns an Insights summary into a trace through Telemetry.Trace, but skips repeats: a static map
 * keyed by tenant and name remembers the count and time of the last trace sent. A summary is sent
 * when the option thresholds are met, when the count has changed since the last trace, on the
 * first summary for a key, or once the collect interval has passed, which is sixty minutes by
 * default. Setting IsValid to false suppresses the summary entirely, including the base class's
 * handling.
 */
using Veltelio.Utils.CommonStd.Logging;
using Veltelio.Utils.CommonStd.OperationContext;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public class TracePerformanceTelemetry : Insights
    {
        public TracePerformanceTelemetry(
            string message,
            PerformanceTelemetryOptions options = null) : base(message)
        {
            // This constructor, which takes no level, traces at Debug.
            _logLevel = LogWriterLevel.Debug;
            _options = options ?? new PerformanceTelemetryOptions();
        }

        public TracePerformanceTelemetry(
            LogWriterLevel logLevel,
            string message,
            PerformanceTelemetryOptions options = null) : base(message)
        {
            _logLevel = logLevel;
            _options = options ?? new PerformanceTelemetryOptions();
        }

        public string Details
        {
            set => _details = value;
        }

        public void SetMetric(string name, double value)
        {
            // Stored as text in Properties. A metric named Count, Duration or Checkpoints is
            // overwritten when a summary is sent.
            Properties[name] = value.ToString();
        }

        public bool IsValid { get; set; } = true;

        #region Core

        /// <summary>
        /// Static, so every instance in the process shares it. Keys compare case-insensitively, and
        /// entries are only added or replaced.
        /// </summary>
        static readonly ConcurrentDictionary<string, TelemetryValue> LastValue = new ConcurrentDictionary<string, TelemetryValue>(StringComparer.InvariantCultureIgnoreCase);
        private readonly LogWriterLevel _logLevel;
        private string _details;
        private class TelemetryValue
        {
            public DateTime TimestampUtc { get; set; }
            public int Count { get; set; }
        }

        readonly PerformanceTelemetryOptions _options;

        protected override void OnSummary(string name, int totalCount, TimeSpan totalDuration)
        {
            if (!IsValid) { return; }

            base.OnSummary(name, totalCount, totalDuration);

            var nowUtc = DateTime.UtcNow;

            var key = $"{OperationContext.OperationContext.TenantId}_{name}";
            if(!LastValue.TryGetValue(key, out var lastValue))
            {
                lastValue = null;
            }

            // When OnlyCollectWhenValueGreaterOrEquals is unset, the first clause is true and
            // every summary is sent. Example: threshold 10, last count 3 sent 5 minutes ago, now
            // count 3, no duration threshold: all clauses fail and 5 minutes is under the
            // 60-minute default, so nothing is sent. A count of 4 would be sent.
            var shouldCollect =
                (_options.OnlyCollectWhenValueGreaterOrEquals  == null || totalCount >= _options.OnlyCollectWhenValueGreaterOrEquals) ||
                    (lastValue != null && totalCount != lastValue.Count) ||
                    (_options.AlwaysCollectWhenDurationIsGreaterOrEquals != null && totalDuration >= _options.AlwaysCollectWhenDurationIsGreaterOrEquals);

            var shouldCollectForTimeWithNoChange =
                lastValue == null || (nowUtc - lastValue.TimestampUtc) >= (_options.AlwaysCollectInterval ?? TimeSpan.FromMinutes(60));

            if (shouldCollect || shouldCollectForTimeWithNoChange)
            {
                LastValue[key] = new TelemetryValue()
                {
                    TimestampUtc = nowUtc,
                    Count = totalCount,
                };

                Properties["Count"] = totalCount.ToString();
                // Math.Round uses banker's rounding, so 12.5 ms becomes "12" and 13.5 ms becomes
                // "14".
                Properties["Duration"] = Math.Round(totalDuration.TotalMilliseconds).ToString();
                if (Checkpoints.Any())
                {
                    // The int cast truncates, so 12.9 ms is written as "12ms".
                    string checkpointsText = Checkpoints.Aggregate(string.Empty, (text, checkpoint) => text + string.Format("{0} Dur: {1}ms Cnt: {2} | ", checkpoint.CheckpointText, (int)checkpoint.Duration.TotalMilliseconds, checkpoint.Count));
                    Properties["Checkpoints"] = checkpointsText;
                }
                Telemetry.Trace(
                    Name,
                    _logLevel,
                    Properties,
                    _details
                );
            }
        }

        #endregion
    }
}
