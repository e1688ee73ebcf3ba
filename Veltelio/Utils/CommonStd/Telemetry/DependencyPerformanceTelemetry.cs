/*
 * Builds one dependency telemetry record from the summary that the Insights base hands to
 * OnSummary, adding this object's type, data, target and construction time. Callers can fill in
 * ResponseCode, Success and Data after construction, and only values set before the summary runs
 * are sent. Checkpoints are folded into a single "Checkpoints" property before the record is sent.
 */
using System;
using System.Linq;
using System.Net;

using Veltelio.Utils.CommonStd.Telemetry;

namespace Veltelio.Utils.CommonStd.Telemetry {
    public class DependencyPerformanceTelemetry : Insights {
        private readonly DateTime _createdTimeUtc;
        private readonly DependencyType _type;
        private string _data;
        private readonly string _target;

        public DependencyPerformanceTelemetry(string name, DependencyType type, string data, string target) : base(name) {
            _createdTimeUtc = DateTime.UtcNow;
            _type = type;
            _data = data;
            _target = target;
        }

        /// <summary>
        /// The getter is private, so callers can set these outcome values but cannot read them
        /// back.
        /// </summary>
        public HttpStatusCode? ResponseCode { private get; set; }
        public bool? Success { private get; set; }

        /// <summary>
        /// Write-only, and it replaces the data passed to the constructor.
        /// </summary>
        public string Data {
            set => _data = value;
        }

        /// <summary>
        /// Sends one dependency record per disposal, timestamped when the object was created rather
        /// than when it was disposed.
        /// </summary>
        protected override void OnSummary(string name, int totalCount, TimeSpan totalDuration) {
            base.OnSummary(name, totalCount, totalDuration);

            // Without checkpoints, any existing "Checkpoints" property is left unchanged.
            if (Checkpoints.Any()) {
                // Every checkpoint is joined into one string, for example "load Dur: 12.5ms Cnt: 3
                // | ".
                var checkpointsText = Checkpoints.Aggregate(string.Empty, (text, checkpoint) => text + $"{checkpoint.CheckpointText} Dur: {checkpoint.Duration.TotalMilliseconds}ms Cnt: {checkpoint.Count} | ");
                Properties["Checkpoints"] = checkpointsText;
            }
            
            // ResultCode holds the numeric status as text, so HttpStatusCode.NotFound becomes
            // "404", and it stays null when no response code was set.
            Telemetry.Dependency(new TelemetryDependency {
                Name = name,
                Duration = totalDuration,
                Type = _type,
                Data = _data,
                Target = _target,
                ResultCode = ((int?)ResponseCode)?.ToString(),
                Success = Success,
                Metrics = Metrics,
                Properties = Properties,
                Timestamp = _createdTimeUtc
            });
        }
    }
    
}
