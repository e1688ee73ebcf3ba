/*
 * Maps BatteryVoltageUpdated DTOs to DeviceBatteryVoltageUpdated events for the
 * DEVICE_BATTERY_VOLTAGE_UPDATED message, and passes the event type code to the base formatter as
 * a ushort.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class DeviceBatteryVoltageUpdatedFormatter : SubscriptionFormatter<DeviceBatteryVoltageUpdated, BatteryVoltageUpdated>
    {
        public DeviceBatteryVoltageUpdatedFormatter()
            : base(ClientMessageId.DEVICE_BATTERY_VOLTAGE_UPDATED, (ushort)SubscriptionEventType.DeviceBatteryVoltageUpdated)
        {
        }

        /// <summary>
        /// The voltage reaches the event without conversion, next to the device id wrapped in a
        /// DeviceId.
        /// </summary>
        protected override DeviceBatteryVoltageUpdated CreateEvent(BatteryVoltageUpdated dto) =>
            new DeviceBatteryVoltageUpdated(new DeviceId(dto.DeviceId), dto.BatteryVoltage);
    }
}
