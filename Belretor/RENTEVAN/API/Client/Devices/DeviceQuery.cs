/*
 * Criteria for FindDevices. Every field is nullable, so any criterion can be left unset, and the
 * sealed class fixes all values at construction.
 */
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Devices
{
    public sealed class DeviceQuery
    {
        public DeviceId? Id { get; }
        /// <summary>
        /// Both battery bounds are stored exactly as passed; the constructor applies no range or
        /// ordering check between them.
        /// </summary>
        public int? MinBatteryLevel { get; }
        public int? MaxBatteryLevel { get; }
        public int? ModelNumber { get; }
        public DeviceMode.DeviceMode? Mode { get; }
        public string FirmwareVersion { get; }
        public string HardwareVersion { get; }

        internal DeviceQuery(DeviceId? id, int? minBatteryLevel, int? maxBatteryLevel, int? modelNumber, API.Client.Devices.DeviceMode.DeviceMode? mode, string firmwareVersion, string hardwareVersion)
        {
            Id = id;
            MinBatteryLevel = minBatteryLevel;
            MaxBatteryLevel = maxBatteryLevel;
            ModelNumber = modelNumber;
            Mode = mode;
            FirmwareVersion = firmwareVersion;
            HardwareVersion = hardwareVersion;
        }
    }
}
