/*
 * Thresholds read by EventPerformanceTelemetry: a null count threshold sends every summary, and a
 * null interval means sixty minutes.
 */
using System;

namespace Veltelio.Utils.CommonStd.Telemetry {
    public class PerformanceTelemetryOptions {
        public int? OnlyCollectWhenValueGreaterOrEquals { get; set; }
        public TimeSpan? AlwaysCollectWhenDurationIsGreaterOrEquals { get; set; }
        public TimeSpan? AlwaysCollectInterval { get; set; }
    }
}
