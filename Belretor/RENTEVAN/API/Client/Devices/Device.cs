/*
 * Immutable snapshot of one device's reported state, set once through the internal constructor.
 * ModelName is worked out on each read from ModelNumber using a fixed lookup table.
 */
using System;
using System.Collections.Generic;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Devices
{
    public class Device
    {
        /// <summary>
        /// Maps numeric model codes to display names; a code missing from this table is not an
        /// error, because ModelName formats it instead.
        /// </summary>
        private static readonly Dictionary<int, string> ModelNames = new Dictionary<int, string>
        {
            {0, "nRF51 BC"},
            {1, "nRF52832 mini BC"},
            {2, "nRF52840 BC"},
            {3, "nRF51 GW"},
            {4, "nRF52840 GW"},
            {5, "nRF52 ND"},
            {6, "CR899"},
            {7, "CR809"},
            {8, "X6S"},
            {9, "X5"},
            {10, "CR809 TET"},
            {11, "PIR"},
            {12, "Nrf52810 TET"},
            {13, "Wall screw"},
            {14, "Binary I/O"},
            {15, "CR899-MT04"},
            {16, "CR809-MT04"}
        };

        public DeviceId Id { get; }

        public byte BatteryLevel { get; }

        public int? ModelNumber { get; }

        /// <summary>
        /// Null when no model number was supplied. A listed code such as 3 yields "nRF51 GW", and
        /// an unlisted code is shown in hex: 255 becomes "Unknown 'FF'", and 300 becomes "Unknown
        /// '12C'" because X2 only sets a minimum width.
        /// </summary>
        public string ModelName
        {
            get
            {
                if (!ModelNumber.HasValue)
                    return null;

                if (!ModelNames.TryGetValue(ModelNumber.Value, out var name))
                    name = $"Unknown '{ModelNumber.Value:X2}'";

                return name;
            }
        }

        public DeviceMode.DeviceMode Mode { get; }
        public string FirmwareVersion { get; }
        public string HardwareVersion { get; }

        /// <summary>
        /// Filled from the constructor's networkLock argument.
        /// </summary>
        public byte Lock { get; }

        public DateTime LastActive { get; }


        internal Device(DeviceId id, byte batteryLevel, int? modelNumber, DeviceMode.DeviceMode mode,
            string firmwareVersion, string hardwareVersion, byte networkLock, DateTime lastActive)
        {
            Id = id;
            BatteryLevel = batteryLevel;
            ModelNumber = modelNumber;
            Mode = mode;
            FirmwareVersion = firmwareVersion;
            HardwareVersion = hardwareVersion;
            Lock = networkLock;
            LastActive = lastActive;
        }
    }
}
