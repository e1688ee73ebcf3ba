/*
 * Carries one request to the writers through Telemetry.Request, whose convenience overload fills
 * it from its parameters; RequestPerformanceTelemetry reports through that path.
 */
using System;
using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public partial class TelemetryRequest
    {
        public TelemetryRequest()
        {
        }

        public TelemetryRequest(string name, IDictionary<string, string> properties = null)
        {
            Name = name;

            // Null properties keep the empty default dictionary.
            if (properties != null)
            {
                Properties = properties;
            }
        }

        public string Name { get; set; }

        public TimeSpan Duration { get; set; }

        /// <summary>
        /// A plain bool that defaults to false, so a request counts as failed unless Success is
        /// set.
        /// </summary>
        public bool Success { get; set; }

        public string ResponseCode { get; set; }

        public DateTimeOffset? Timestamp { get; set; }

        public Uri Url { get; set; }

        /// <summary>
        /// Gets the dictionary of event properties.
        /// </summary>
        public IDictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }
}
