using System;
using Newtonsoft.Json;

namespace Veltelio.Utils.CommonStd.Telemetry
{
    public enum DependencyType
    {
        HTTP,
        RPC,
        SOCKET
    }

    /// <summary>
    /// Outbound call record; Content carries call details and Type holds the enum name as text.
    /// </summary>
    public class TelemetryDependency
    {
        public string ExternalId { get; protected set; }
        public string Name { get; protected set; }
        public DateTime StartTimeUtc { get; protected set; }
        public TimeSpan Duration { get; protected set; }
        public bool IsSuccessful { get; protected set; }
        

        public string Type { get; protected set; }

        public string Content { get; protected set; }

        public TelemetryDependency(DependencyType type, string externalId, string name, DateTime startTimeUtc, TimeSpan duration, string content, bool isSuccessful)
        {
            // Stored as the enum name, e.g. HTTP, not its number.
            this.Type = type.ToString();
            this.ExternalId = externalId;
            this.Name = name;
            this.StartTimeUtc = startTimeUtc;
            this.Duration = duration;
            this.Content = content;
            this.IsSuccessful = isSuccessful;
        }

        /// <summary>
        /// Parameterless constructor leaves every property unset.
        /// </summary>
        public TelemetryDependency()
        {
            
        }
    }
}
