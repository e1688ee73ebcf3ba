/*
 * Models an outbound call for telemetry: DependencyType names the transport kind, and
 * TelemetryDependency holds the type, external id, name, start time, duration, content and success
 * flag. The constructor copies every argument without checks. The protected setters keep the
 * values fixed after construction, except for derived classes.
 */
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
    /// Outbound call record; Content carries call details.
    /// </summary>
    public partial class TelemetryDependency
    {
        public string ExternalId { get; protected set; }
        public DateTime StartTimeUtc { get; protected set; }
        public bool IsSuccessful { get; protected set; }

        public string Content { get; protected set; }

        public TelemetryDependency(DependencyType type, string externalId, string name, DateTime startTimeUtc, TimeSpan duration, string content, bool isSuccessful)
        {
            this.Type = type;
            this.ExternalId = externalId;
            this.Name = name;
            this.StartTimeUtc = startTimeUtc;
            this.Duration = duration;
            this.Content = content;
            this.IsSuccessful = isSuccessful;
        }
    }
}
