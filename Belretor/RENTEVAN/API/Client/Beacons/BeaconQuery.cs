using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Beacons
{
    /// <summary>
    /// Defines the fields that can be used to narrow a beacon search.
    /// </summary>
    public sealed class BeaconQuery
    {
        /// <summary>
        /// The ID of a Beacon.
        /// </summary>
        public DeviceId? Id { get; }

        /// <summary>
        /// The minimum battery level for a Beacon.
        /// </summary>
        public int? MinBatteryLevel { get; }

        /// <summary>
        /// The maximum battery level for a Beacon.
        /// </summary>
        public int? MaxBatteryLevel { get; }

        /// <summary>
        /// The current mode of a Beacon.
        /// </summary>
        public DeviceMode? Mode { get; }

        /// <summary>
        /// The firmware version of a Beacon.
        /// </summary>
        public string FirmwareVersion { get; }

        /// <summary>
        /// The hardware version of a Beacon.
        /// </summary>
        public string HardwareVersion { get; }

        /// <summary>
        /// A null field means that filter is not applied. The minimum and maximum battery levels
        /// are not checked against each other, so min &gt; max is accepted.
        /// </summary>
        internal BeaconQuery(DeviceId? id, int? minBatteryLevel, int? maxBatteryLevel, DeviceMode? mode, string firmwareVersion, string hardwareVersion)
        {
            Id = id;
            MinBatteryLevel = minBatteryLevel;
            MaxBatteryLevel = maxBatteryLevel;
            Mode = mode;
            FirmwareVersion = firmwareVersion;
            HardwareVersion = hardwareVersion;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Null fields print as "<no value>". Mode is labelled "Status", and the firmware and
            // hardware versions are left out of this text.
            return $"Id: '{Id?.ToString() ?? "<no value>"}', Min Battery: '{MinBatteryLevel?.ToString() ?? "<no value>"}', Max Battery: '{MaxBatteryLevel?.ToString() ?? "<no value>"}', Status: '{Mode?.ToString() ?? "<no value>"}'";
        }
    }
}
