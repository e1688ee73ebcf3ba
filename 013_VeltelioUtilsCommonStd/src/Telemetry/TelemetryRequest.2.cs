using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    /// <summary>
    /// Inbound request or job record.
    /// </summary>
    public class TelemetryRequest
    {
        public string ExternalId { get; protected set; }
        public string Name { get; protected set; }
        public DateTime StartTimeUtc { get; protected set; }
        public TimeSpan Duration { get; protected set; }
        public bool IsSuccessful { get; protected set; }
        
        /// <summary>
        /// Publicly settable, unlike the other members, so callers can replace the dictionary.
        /// </summary>
        public Dictionary<string, string> Properties { get; set; }

        public TelemetryRequest(string externalId, string name, DateTime startTimeUtc, TimeSpan duration, bool isSuccessful)
        {
            this.ExternalId = externalId;
            this.Name = name;
            this.StartTimeUtc = startTimeUtc;
            this.Duration = duration;
            this.IsSuccessful = isSuccessful;
            // The parameterless constructor leaves Properties null; only this one creates an empty
            // dictionary.
            this.Properties = new Dictionary<string, string>();
        }
        public TelemetryRequest()
        {
            
        }
    }
}
