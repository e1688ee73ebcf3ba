/*
 * Turns the DeviceModeUpdated DTO into the API event of the same name for DEVICE_MODE_UPDATED; the
 * two using aliases keep the API type and DtoDeviceModeUpdated apart, since the static import
 * would otherwise make the short name ambiguous.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos;
using DeviceModeUpdated = Belretor.RENTEVAN.API.Client.Devices.DeviceMode.DeviceModeUpdated;
using DtoDeviceModeUpdated = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos.DeviceModeUpdated;
namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class DeviceModeUpdatedFormatter : SubscriptionFormatter<DeviceModeUpdated, DtoDeviceModeUpdated>
    {
        public DeviceModeUpdatedFormatter() 
            : base(ClientMessageId.DEVICE_MODE_UPDATED, (ushort) SubscriptionEventType.DeviceModeUpdated)
        {
        }

        /// <summary>
        /// The mode value is cast to DeviceMode without a range check, so an unknown mode passes
        /// through as an undefined enum value.
        /// </summary>
        protected override DeviceModeUpdated CreateEvent(DtoDeviceModeUpdated dto) =>
            new DeviceModeUpdated((DeviceId) dto.DeviceId, (DeviceMode) dto.DeviceMode);
    }
}
