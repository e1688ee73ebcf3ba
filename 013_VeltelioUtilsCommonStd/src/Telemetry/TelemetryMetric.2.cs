using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    /// <summary>
    /// One measured value with optional string properties.
    /// </summary>
    public class TelemetryMetric
    {
        public string Name { get; protected set; }
        public double Value { get; protected set; }

        public Dictionary<string, string> Properties { get; protected set; }
        
        public TelemetryMetric(string name, double value, Dictionary<string, string> properties = null)
        {
            Name = name;
            Value = value;
            // Null properties become an empty dictionary.
            Properties = properties ?? new Dictionary<string, string>();
        }
    }
}
