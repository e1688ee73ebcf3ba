using System;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Beacons
{
    /// <summary>
    /// Represents a BelreTor beacon.
    /// </summary>
    public class Beacon
    {
        /// <summary>
        /// The ID of a Beacon.
        /// </summary>
        public DeviceId Id { get; }

        /// <summary>
        /// The ID of the beacon’s parent.
        /// </summary>
        public DeviceId ParentId { get; }

        /// <summary>
        /// The ID of a Beacon’s Gateway.
        /// </summary>
        public DeviceId GatewayId { get; }

        /// <summary>
        /// The battery level of a Beacon.
        /// </summary>
        public byte BatteryLevel { get; }

        /// <summary>
        /// The mode in which the beacon is operating.
        /// </summary>
        public DeviceMode Mode { get; }

        /// <summary>
        /// The scanning window of the beacon.
        /// </summary>
        public byte ScanWindow { get; }

        /// <summary>
        /// The firmware version of a Beacon.
        /// </summary>
        public string FirmwareVersion { get; }

        /// <summary>
        /// The hardware version of a Beacon.
        /// </summary>
        public string HardwareVersion { get; }

        /// <summary>
        /// The last time the beacon was active
        /// </summary>
        /// <remarks>
        /// Updated when: the beacon boots, beacon ACKs any message, and any direct message (not forwarded)
        /// </remarks>
        public DateTime LastActive { get; }

        /// <summary>
        /// This is an internal snapshot built by the library. Its properties are get-only and
        /// nothing changes after construction.
        /// </summary>
        internal Beacon(DeviceId id, DeviceId parentId, DeviceId gatewayId, byte batteryLevel, DeviceMode deviceMode, byte scanWindow, string firmwareVersion, string hardwareVersion, DateTime lastActive)
        {
            Id = id;
            ParentId = parentId;
            GatewayId = gatewayId;
            BatteryLevel = batteryLevel;
            Mode = deviceMode;
            ScanWindow = scanWindow;
            // The version strings are stored exactly as given, with no parsing or null check.
            FirmwareVersion = firmwareVersion;
            HardwareVersion = hardwareVersion;
            // LastActive is copied as given and its DateTimeKind is not normalized.
            LastActive = lastActive;
        }
    }
}
