using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
    /// <summary>
    /// Represents a set of criteria to filter alarm by.
    /// </summary>
    public sealed class AlarmQuery
    {
        /// <summary>
        /// Only search for alarm on particular device.
        /// </summary>
        public DeviceId? DeviceId { get; }

        /// <summary>
        /// Only search for raised/cleared alarms.
        /// </summary>
        public bool? Raised { get; }

        /// <summary>
        /// Only search for forcibly cleared alarms.
        /// </summary>
        public bool? ForceCleared { get; }

        /// <summary>
        /// Each null criterion means that filter is not applied.
        /// </summary>
        internal AlarmQuery(DeviceId? deviceId, bool? raised, bool? forceCleared)
        {
            DeviceId = deviceId;
            Raised = raised;
            ForceCleared = forceCleared;
        }

        /// <summary>
        /// ForceCleared is left out, so two queries that differ only in ForceCleared print the same
        /// text.
        /// </summary>
        public override string ToString()
        {
            return "Device ID: '" + (DeviceId?.ToString() ?? "<no value>") + "'; Raised: '" + (Raised?.ToString() ?? "<no value>") + "'";
        }
    }
}
