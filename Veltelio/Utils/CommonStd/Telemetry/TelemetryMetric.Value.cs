/*
 * Builds a named numeric metric, substituting an empty dictionary when no properties are passed,
 * so Properties is never null here.
 */
using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public partial class TelemetryMetric
    {
        public TelemetryMetric(string name, double value, Dictionary<string, string> properties = null)
        {
            Name = name;
            Value = value;
            Properties = properties ?? new Dictionary<string, string>();
        }
    }
}
