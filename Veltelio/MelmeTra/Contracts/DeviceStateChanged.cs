using System;

namespace Veltelio.MelmeTra.Contracts
{
    /// <summary>
    /// Message representing a change in a device's state.
    /// </summary>
    public class DeviceStateChanged
    {
        /// <summary>
        /// Identifies the reporting device. Being a non-nullable Guid, it defaults to Guid.Empty
        /// when a sender leaves it unset, so a missing identity cannot be told apart by null.
        /// </summary>
        public Guid DeviceId { get; set; }

        /// <summary>
        /// Timestamp of the status change.
        /// </summary>
        public DateTime TimestampUtc { get; set; }

        /// <summary>
        /// Reported battery level of the device. Optional.
        /// </summary>
        public int? BatteryLevel { get; set; }

        /// <summary>
        /// Reported signal strength of the device. Optional.
        /// </summary>
        public int? SignalStrength { get; set; }

        /// <summary>
        /// Reported placement of the device. Optional.
        /// </summary>
        public Placement Placement { get; set; }

        /// <summary>
        /// Reported local IP, if the device reports it. Optional.
        /// </summary>
        public string LocalIp { get; set; }

        /// <summary>
        /// Reported firmware version, if it changes. Optional.
        /// </summary>
        public string FirmwareVersion { get; set; }
    }
}
