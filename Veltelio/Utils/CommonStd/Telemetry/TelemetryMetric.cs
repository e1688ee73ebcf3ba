using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    /// <summary>
    /// A single named metric value with optional properties.
    /// </summary>
    public partial class TelemetryMetric
    {
        public TelemetryMetric()
        {
        }

        public TelemetryMetric(string name, IDictionary<string, string> properties = null)
        {
            Name = name;

            // Null keeps the default empty dictionary, but setting the property directly can still
            // make it null.
            if (properties != null)
            {
                Properties = properties;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the value of the metric.
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Gets the dictionary of event properties.
        /// </summary>
        public IDictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }
}
