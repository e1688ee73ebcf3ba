/*
 * Carries one log-style trace, a message with a severity, to the writers through Telemetry.Trace.
 * Properties starts empty and is replaced only by a non-null constructor argument.
 */
using Veltelio.Utils.CommonStd.Logging;
using System;
using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public partial class TelemetryTrace
    {
        public TelemetryTrace()
        {
        }

        public TelemetryTrace(string message, LogWriterLevel severityLevel, IDictionary<string, string> properties = null)
        {
            Message = message;
            SeverityLevel = severityLevel;

            if (properties != null)
            {
                Properties = properties;
            }
        }

        /// <summary>
        /// With the parameterless constructor, this holds the enum's default value until it is set.
        /// </summary>
        public LogWriterLevel SeverityLevel { get; set; }

        public string Message { get; set; }

        public DateTimeOffset? Timestamp { get; set; }

        /// <summary>
        /// Name of the client IP Address
        /// </summary>
        public string ClientIpAddress
        {
            // Telemetry.Trace's convenience overload does not fill this, so it stays null unless
            // set on the object.
            get;
            set;
        }

        /// <summary>
        /// Gets the dictionary of event properties.
        /// </summary>
        public IDictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }
}
