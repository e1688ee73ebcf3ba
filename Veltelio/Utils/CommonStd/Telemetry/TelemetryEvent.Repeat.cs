/*
 * Named telemetry event with string properties. The parameterized constructor replaces a null
 * dictionary with an empty one, while the parameterless constructor leaves Name and Properties
 * null.
 */
using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public class TelemetryEvent
    {
        public string Name { get; protected set; }
        public Dictionary<string, string> Properties { get; protected set; }

        public TelemetryEvent(string name, Dictionary<string, string> properties = null)
        {
            Name = name;
            Properties = properties ?? new Dictionary<string, string>();
        }
        public TelemetryEvent()
        {
        }
    }
}
