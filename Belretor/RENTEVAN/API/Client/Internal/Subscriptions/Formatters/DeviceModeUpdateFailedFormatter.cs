/*
 * Maps a device-mode-update failure DTO to the public DeviceModeUpdateFailed event for
 * DEVICE_MODE_UPDATE_FAILED. Both types share one name, so the aliases DeviceModeUpdateFailed and
 * DtoDeviceModeUpdateFailed select the API type and the DTO type respectively.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos;
using DeviceModeUpdateFailed = Belretor.RENTEVAN.API.Client.Devices.DeviceMode.DeviceModeUpdateFailed;
using DtoDeviceModeUpdateFailed = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos.DeviceModeUpdateFailed;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class DeviceModeUpdateFailedFormatter :
        SubscriptionFormatter<DeviceModeUpdateFailed, DtoDeviceModeUpdateFailed>
    {
        public DeviceModeUpdateFailedFormatter() 
            : base(ClientMessageId.DEVICE_MODE_UPDATE_FAILED, (ushort)SubscriptionEventType.DeviceModeUpdateFailed)
        {
        }

        /// <summary>
        /// Mode and reason are raw values cast to DeviceMode and DeviceModeUpdateFailedReason; enum
        /// casts are unchecked, so codes the API does not define still produce an event instead of
        /// failing.
        /// </summary>
        protected override DeviceModeUpdateFailed CreateEvent(DtoDeviceModeUpdateFailed dto) =>
            new DeviceModeUpdateFailed(
                (DeviceId) dto.DeviceId,
                (DeviceMode) dto.DeviceMode,
                (DeviceModeUpdateFailedReason) dto.Reason);
    }
}
