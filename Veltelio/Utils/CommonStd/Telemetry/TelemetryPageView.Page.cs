/*
 * Page-view telemetry record. The constructor throws ArgumentNullException when name or url is
 * null, stores duration as a plain int, and falls back to an empty property dictionary.
 */
using System;
using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public partial class TelemetryPageView
    {
        public int Duration { get; }
        public string Url { get; }

        public TelemetryPageView(string name, int duration, string url, Dictionary<string, string> properties = null)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Duration = duration;
            Url = url ?? throw new ArgumentNullException(nameof(url));
            Properties = properties ?? new Dictionary<string, string>();
        }
    }
}
