/*
 * When the Insights summary fires, reports a finished, timed request to Telemetry.Request, adds
 * checkpoint timings, and marks the request successful only when ResponseCode is OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public class RequestPerformanceTelemetry : Insights
    {
        public RequestPerformanceTelemetry(string name) : base(name)
        {
            _createdTimeUtc = DateTime.UtcNow;
        }

        public RequestPerformanceTelemetry(string name, IDictionary<string, string> properties) : base(name, properties)
        {
            _createdTimeUtc = DateTime.UtcNow;
        }

        public Uri Url { get; set; }

        private DateTime _createdTimeUtc;

        /// <summary>
        /// Starts as InternalServerError, so a request whose code was never set is reported as
        /// failed. A null code gives an empty response code string and is also reported as failed.
        /// </summary>
        public HttpStatusCode? ResponseCode { get; set; } = HttpStatusCode.InternalServerError;

        protected override void OnSummary(string name, int totalCount, TimeSpan totalDuration)
        {
            base.OnSummary(name, totalCount, totalDuration);

            if (Checkpoints.Any())
            {
                // Concatenates one entry per checkpoint and keeps fractional milliseconds, for
                // example "Load Dur: 12.5ms Cnt: 2 | ".
                string checkpointsText = Checkpoints.Aggregate(string.Empty, (text, checkpoint) => text + string.Format("{0} Dur: {1}ms Cnt: {2} | ", checkpoint.CheckpointText, checkpoint.Duration.TotalMilliseconds, checkpoint.Count));
                this.Properties["Checkpoints"] = checkpointsText;
            }

            // The timestamp is the construction time, or the value set through CreateTimeUtc, not
            // the time of the summary.
            Telemetry.Request(
                Name,
                totalDuration,
                ResponseCode == HttpStatusCode.OK,
                ResponseCode.ToString(),
                Properties,
                _createdTimeUtc,
                Url
            );
        }

        public DateTime CreateTimeUtc
        {
            set => this._createdTimeUtc = value;
        }
    }
}
