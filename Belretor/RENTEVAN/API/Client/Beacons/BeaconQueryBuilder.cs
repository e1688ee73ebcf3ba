using System;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Beacons
{
    /// <summary>
    /// Builds a set of criteria to filter beacons by.
    /// </summary>
    public sealed class BeaconQueryBuilder
    {
        /// <summary>
        /// Every criterion starts unset (null) so that Build can tell an omitted filter apart from
        /// one set to a value such as 0.
        /// </summary>
        private DeviceId? _id = default(DeviceId?);
        private int? _minBatteryLevel = default(int?);
        private int? _maxBatteryLevel = default(int?);
        private DeviceMode? _mode = default(DeviceMode?);
        private string _firmwareVersion = default(string);
        private string _hardwareVersion = default(string);

        /// <summary>
        /// Only search for beacons with given id.
        /// </summary>
        /// <param name="id">Identifier of a beacon.</param>
        /// <returns>This query builder with configured identifier of a beacon.</returns>
        public BeaconQueryBuilder WithId(DeviceId id)
        {
            _id = id;

            return this;
        }

        /// <summary>
        /// Only search for beacons with battery level greater or equal to the given value.
        /// </summary>
        /// <param name="level">Minimal battery level.</param>
        /// <returns>This query builder with configured minimal battery level.</returns>
        public BeaconQueryBuilder WithMinBatteryLevel(int level)
        {
            _minBatteryLevel = level;

            return this;
        }

        /// <summary>
        /// Only search for beacons with battery level lower or equal to the given value.
        /// </summary>
        /// <param name="level">Maximum battery level.</param>
        /// <returns>This query builder with configured maximum battery level.</returns>
        public BeaconQueryBuilder WithMaxBatteryLevel(int level)
        {
            _maxBatteryLevel = level;

            return this;
        }

        /// <summary>
        /// Only search for beacons in the specific mode.
        /// </summary>
        /// <param name="mode">Device mode.</param>
        /// <returns>This query builder with configured device mode.</returns>
        public BeaconQueryBuilder WithMode(DeviceMode mode)
        {
            // Storage mode is refused at once rather than in Build, so the caller sees the error
            // at the offending call.
            if (mode == DeviceMode.Storage) throw new ArgumentException($"Beacon is in {DeviceMode.Storage} mode treated as instance of {"Device"}. Please use {"DeviceQueryBuilder"} instead.");

            _mode = mode;

            return this;
        }

        /// <summary>
        /// Only search for beacons with given firmware version.
        /// </summary>
        /// <param name="firmwareVersion">Firmware version.</param>
        /// <returns>This query builder with configured firmware version.</returns>
        public BeaconQueryBuilder WithFirmwareVersion(string firmwareVersion)
        {
            _firmwareVersion = firmwareVersion;

            return this;
        }

        /// <summary>
        /// Only search for beacons with given hardware version.
        /// </summary>
        /// <param name="hardwareVersion">Hardware version.</param>
        /// <returns>This query builder with configured hardware version.</returns>
        public BeaconQueryBuilder WithHardwareVersion(string hardwareVersion)
        {
            _hardwareVersion = hardwareVersion;

            return this;
        }

        /// <summary>
        /// Checks run only here, not in the setters, so the order of With calls does not matter and
        /// a later call overwrites an earlier one. Unset criteria stay null and are passed through
        /// as null.
        /// </summary>
        public BeaconQuery Build()
        {
            // The range check applies only when both bounds are set. Min 80 with max 20 throws,
            // while min 20 with max 80 passes.
            if (_minBatteryLevel != null && _maxBatteryLevel != null)
                if (_minBatteryLevel > _maxBatteryLevel)
                    throw new ArgumentException("Min battery level must be lower or equal to max battery level.");

            // The lower bound is inclusive, so a minimum of 0 is accepted despite the message
            // wording; only negative values throw.
            if (_minBatteryLevel != null)
                if (_minBatteryLevel < 0)
                    throw new ArgumentException("Min battery level must be higher than 0.");

            // The upper bound is inclusive, so a maximum of 100 is accepted; only values above 100
            // throw.
            if (_maxBatteryLevel != null)
                if (_maxBatteryLevel > 100)
                    throw new ArgumentException("Max battery level must be lower than 100.");

            return new BeaconQuery(_id, _minBatteryLevel, _maxBatteryLevel, _mode, _firmwareVersion, _hardwareVersion);
        }

        /// <summary>
        /// The implicit conversion lets a builder be passed straight to FindBeacons, but it runs
        /// Build and can throw ArgumentException at the call site. A null builder throws
        /// NullReferenceException.
        /// </summary>
        public static implicit operator BeaconQuery(BeaconQueryBuilder builder)
        {
            return builder.Build();
        }
    }
}
