using System;
using System.Collections.Generic;
using System.Reflection;

namespace Veltelio.SmuxClient.Implementation.Extensions
{
    public class TelemetryInfo
    {
        public TelemetryType TelemetryType { get; set; }
        public string Title { get; set; }
        public string ApplicationVersion { get; set; }
        public double? Duration { get; set; }
        public TraceSeverityLevel? SeverityLevel { get; set; }
        public string DependencyKind { get; set; }
        public string TraceDetails { get; set; }
        public IDictionary<string, string> Properties { get; set; }


        public IDictionary<string, double> Metrics { get; set; }

        /// <summary>
        /// Leaves TelemetryType at its default value, Request, and SeverityLevel null.
        /// </summary>
        public TelemetryInfo()
        {
            // Set default properties
            ApplicationVersion = GetType().GetTypeInfo().Assembly.GetName().Version.ToString();
        }       

        public TelemetryInfo(string title, TelemetryType type = TelemetryType.Event, TraceSeverityLevel severityLevel = TraceSeverityLevel.Information)
        {
            TelemetryType = type;
            Title = title;
            ApplicationVersion = GetType().GetTypeInfo().Assembly.GetName().Version.ToString();
            SeverityLevel = severityLevel;
        }
    }
}
