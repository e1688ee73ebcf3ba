/*
 * Converts the device BatteryUpdated DTO into a DeviceBatteryUpdated event for
 * DEVICE_BATTERY_UPDATED; BatteryUpdated resolves to the device DTO through the static import of
 * ClientDeviceDtos.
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
    internal class DeviceBatteryUpdatedFormatter : SubscriptionFormatter<DeviceBatteryUpdated, BatteryUpdated>
    {
        public DeviceBatteryUpdatedFormatter() 
            : base(ClientMessageId.DEVICE_BATTERY_UPDATED, (ushort) SubscriptionEventType.DeviceBatteryUpdated)
        {
        }

        /// <summary>
        /// The battery value goes straight into the event, next to the wrapped device id.
        /// </summary>
        protected override DeviceBatteryUpdated CreateEvent(BatteryUpdated dto) =>
            new DeviceBatteryUpdated(new DeviceId(dto.DeviceId), dto.Battery);
    }
}
