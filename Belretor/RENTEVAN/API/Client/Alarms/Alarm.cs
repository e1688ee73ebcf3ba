using System;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
    /// <summary>
    /// Represents an alarm.
    /// </summary>
    public class Alarm
    {
        /// <summary>
        /// Device
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Whether the alarm is raised.
        /// </summary>
        public bool Raised { get; }

        /// <summary>
        /// Whether the alarm has been forcibly cleared.
        /// </summary>
        public bool ForceCleared { get; }

        /// <summary>
        /// Date and time of the last change.
        /// </summary>
        public DateTime LastChanged { get; }

        /// <summary>
        /// Alarms are built only inside the library, and the values are stored without checks.
        /// Raised and ForceCleared are independent flags.
        /// </summary>
        internal Alarm(DeviceId deviceId, bool raised, bool forceCleared, DateTime lastChanged)
        {
            DeviceId = deviceId;
            Raised = raised;
            ForceCleared = forceCleared;
            LastChanged = lastChanged;
        }
    }
}
