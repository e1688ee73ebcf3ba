/*
 * Numeric codes for the kinds of event a client subscription can report, covering gateways,
 * beacons, devices, alarms, messages, risers and relays. The enum is backed by ushort, and every
 * member has an explicit value from 0 to 77 with no gaps.
 */
namespace Belretor.RENTEVAN.Protocol.Client.Protocol
{
  /// <summary>
  /// Because each value is spelled out, the number is the code, not the member's position.
  /// Reordering the lines is harmless, but renumbering a member changes what an already stored or
  /// sent value means.
  /// </summary>
  public enum SubscriptionEventType : ushort
  {
    GatewayConnected = 0,
    GatewayDisconnected = 1,
    BeaconSignalUpdated = 2,
    BeaconBatteryUpdated = 3,
    BeaconConnected = 4,
    BeaconDisconnected = 5,
    DeviceScanWindowUpdateSent = 6,
    DeviceScanWindowUpdated = 7,
    DeviceScanWindowUpdateFailed = 8,
    /// <summary>
    /// Command outcomes often come as Sent, Succeed and Failed members, for example 9, 10 and 11
    /// here. The order varies, though: DevicePrioritySetFailed is 51 and comes before
    /// DevicePrioritySet at 52. No outcome can be derived from a value's offset within its group.
    /// </summary>
    DeviceSelectAntennaSent = 9,
    DeviceSelectAntennaSucceed = 10,
    DeviceSelectAntennaFailed = 11,
    DeviceSetLockSent = 12,
    DeviceSetLockSucceed = 13,
    DeviceSetLockFailed = 14,
    DeviceSignalUpdated = 15,
    DeviceBatteryUpdated = 16,
    DeviceBatteryVoltageUpdated = 17,
    DeviceProfileUpdated = 18,
    DeviceProfileUpdateFailed = 19,
    DeviceUsageUpdated = 20,
    DevicePressureReadingUpdated = 21,
    DeviceTemperatureReadingUpdated = 22,
    DeviceHumidityReadingUpdated = 23,
    DeviceAccelerationVectorUpdated = 24,
    DeviceLightSwitchedOn = 25,
    DeviceLightSwitchedOff = 26,
    DeviceLightSwitchOnFailed = 27,
    DeviceLightSwitchOffFailed = 28,
    DeviceButtonPressed = 29,
    DeviceConnected = 30,
    DeviceDisconnected = 31,
    AlarmRaised = 32,
    AlarmClearSent = 33,
    AlarmCleared = 34,
    AlarmClearingFailed = 35,
    AlarmCounterUpdated = 36,
    MessageSent = 37,
    MessageDelivered = 38,
    MessageDeliveryFailed = 39,
    MessageRead = 40,
    /// <summary>
    /// GNSS readings sit at 41, after the message events, rather than with the other reading
    /// updates at 21–24. Source groups therefore do not map to contiguous ranges.
    /// </summary>
    DeviceGnssReadingUpdated = 41,
    RiserModeUpdated = 42,
    RiserModeUpdateFailed = 43,
    RiserAngleUpdated = 44,
    RiserModeStatisticsUpdated = 45,
    RiserUptimeUpdated = 46,
    RiserGCountUpdated = 47,
    RiserGCountGetFailed = 48,
    DeviceModeUpdated = 49,
    DeviceModeUpdateFailed = 50,
    DevicePrioritySetFailed = 51,
    DevicePrioritySet = 52,
    DevicesDisconnectionFailed = 53,
    DevicesDisconnected = 54,
    RelayActivated = 55,
    RelayEntryAdded = 56,
    RelayEntryAddFailed = 57,
    RelayEntryRemoved = 58,
    RelayEntryRemoveFailed = 59,
    RelaySetStateSucceed = 60,
    RelaySetStateFailed = 61,
    DeviceNoiseLevelReadingUpdated = 62,
    DeviceCo2LevelReadingUpdated = 63,
    DeviceHallEffectStatusUpdated = 64,
    DeviceGpioConfigUpdated = 65,
    DeviceGpioLevelUpdated = 66,
    DeviceGpioSetFailed = 67,
    DeviceGpioSet = 68,
    ModelNumberUpdated = 69,
    DeviceLockUpdated = 70,
    DevicePropertyUpdated = 71,
    DevicePropertyWriteComplete = 72,
    DevicePropertyWriteFailed = 73,
    DevicePropertyReadComplete = 74,
    DevicePropertyReadFailed = 75,
    DevicePropertyChanged = 76,
    /// <summary>
    /// 77 is the highest value, so a new member takes 78. ushort leaves room up to 65535.
    /// </summary>
    DeviceHeartbeatReported = 77
  }
}
