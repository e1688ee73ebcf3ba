/*
 * Collects optional filters for a device search and turns them into a DeviceQuery. Each With
 * method overwrites one nullable field and returns the same builder, so calls can be chained, and
 * a later call for the same filter replaces an earlier one. An unset filter stays null and is
 * passed to DeviceQuery as null. Build checks the battery bounds and then passes every field to
 * the DeviceQuery constructor. The implicit conversion calls Build, so the same checks also run
 * when a builder is used where a DeviceQuery is expected.
 */
using System;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Devices {
    public sealed class DeviceQueryBuilder {
        private DeviceId? _id;
        private int? _minBatteryLevel;
        private int? _maxBatteryLevel;
        private int? _modelNumber;
        private DeviceMode.DeviceMode? _mode;
        private string _firmwareVersion;
        private string _hardwareVersion;

        public DeviceQueryBuilder WithId(DeviceId id) {
            _id = id;
            return this;
        }

        public DeviceQueryBuilder WithMinBatteryLevel(int level) {
            _minBatteryLevel = level;
            return this;
        }

        public DeviceQueryBuilder WithMaxBatteryLevel(int level) {
            _maxBatteryLevel = level;
            return this;
        }

        public DeviceQueryBuilder WithModelNumber(int modelNumber) {
            _modelNumber = modelNumber;
            return this;
        }

        public DeviceQueryBuilder WithDeviceMode(DeviceMode.DeviceMode mode) {
            _mode = mode;
            return this;
        }

        public DeviceQueryBuilder WithFirmwareVersion(string firmwareVersion) {
            _firmwareVersion = firmwareVersion;
            return this;
        }

        public DeviceQueryBuilder WithHardwareVersion(string hardwareVersion) {
            _hardwareVersion = hardwareVersion;
            return this;
        }

        public DeviceQuery Build() {
            // This check needs both bounds set: min 80 with max 20 throws, while min 80 with no
            // max passes.
            if (_minBatteryLevel.HasValue && _maxBatteryLevel.HasValue && _minBatteryLevel > _maxBatteryLevel) {
                throw new ArgumentException("Min battery level must be lower or equal to max battery level.");
            }

            // A min of exactly 0 passes and -1 throws; a max of exactly 100 passes below and 101
            // throws.
            if (_minBatteryLevel.HasValue && _minBatteryLevel.Value < 0) {
                throw new ArgumentException("Min battery level must be higher than 0.");
            }

            if (_maxBatteryLevel.HasValue && _maxBatteryLevel.Value > 100) {
                throw new ArgumentException("Max battery level must be lower than 100.");
            }

            return new DeviceQuery(_id, _minBatteryLevel, _maxBatteryLevel, _modelNumber, _mode, _firmwareVersion, _hardwareVersion);
        }

        public static implicit operator DeviceQuery(DeviceQueryBuilder builder) {
            return builder.Build();
        }
    }
}
