/*
 * Records a request for telemetry. The constructor stores the external id, name, start time,
 * duration and success flag as given, without checks, and always starts with an empty Properties
 * dictionary for callers to fill.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public partial class TelemetryRequest
    {
        public string ExternalId { get; protected set; }
        public DateTime StartTimeUtc { get; protected set; }
        public bool IsSuccessful { get; protected set; }

        public TelemetryRequest(string externalId, string name, DateTime startTimeUtc, TimeSpan duration, bool isSuccessful)
        {
            this.ExternalId = externalId;
            this.Name = name;
            this.StartTimeUtc = startTimeUtc;
            this.Duration = duration;
            this.IsSuccessful = isSuccessful;
            this.Properties = new Dictionary<string, string>();
        }
    }
}
