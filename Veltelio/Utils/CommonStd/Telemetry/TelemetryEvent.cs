using System;
using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    /// <summary>
    /// Telemetry information that represents a high level event.
    /// </summary>
    public class TelemetryEvent
    {
        /// <summary>
        /// A high level event, as handed to writers.
        /// </summary>
        public TelemetryEvent()
        {
        }

        public TelemetryEvent(string name, IDictionary<string, string> properties = null)
        {
            Name = name;

            // Null keeps the default empty dictionary instead of clearing it.
            if (properties != null)
            {
                Properties = properties;
            }
        }

        public string Name { get; set; }

        /// <summary>
        /// Null leaves the choice of time to the writer.
        /// </summary>
        public DateTimeOffset? Timestamp { get; set; }

        /// <summary>
        /// Gets the dictionary of event properties.
        /// </summary>
        public IDictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Gets the dictionary of event measurements.
        /// </summary>
        public IDictionary<string, double> Metrics { get; set; } = new Dictionary<string, double>();
    }
}
