/*
 * Carries one page view to the writers through Telemetry.PageView. Uri is a plain string, and
 * Properties starts as an empty dictionary that the name constructor leaves in place.
 */
using System;
using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public partial class TelemetryPageView
    {
        public TelemetryPageView()
        {
        }

        public TelemetryPageView(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public DateTimeOffset? Timestamp { get; set; }

        public string Uri { get; set; }

        /// <summary>
        /// Gets the dictionary of event properties.
        /// </summary>
        public IDictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }
}
