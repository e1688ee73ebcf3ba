/*
 * Carries one call to an external dependency to the writers through Telemetry.Dependency.
 * Properties and Metrics start as empty dictionaries.
 */
using System;
using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public partial class TelemetryDependency
    {
        public TelemetryDependency()
        {
        }

        public TelemetryDependency(string name, IDictionary<string, string> properties)
        {
            Name = name;

            // A null properties argument keeps the empty default dictionary, whereas the object
            // initializer in Telemetry.Dependency stores null.
            if (properties != null)
            {
                Properties = properties;
            }
        }

        public string Name { get; set; }

        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Nullable, so an outcome that was never set stays null. The Telemetry.Dependency
        /// convenience overload always sets it.
        /// </summary>
        public bool? Success { get; set; }

        public string ResultCode { get; set; }

        public DependencyType Type { get; set; }

        public string Target { get; set; }

        public string Data { get; set; }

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
