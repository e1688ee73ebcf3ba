using System;
using System.Collections.Generic;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// What the engine keeps only while it runs: the unknown device ids it has complained about
    /// and when.
    /// </summary>
    public class TemporarySettings
    {
        public Dictionary<string, DateTime> UnknownDevicesComplainedAbout { get; set; } = new Dictionary<string, DateTime>();
    }
}
