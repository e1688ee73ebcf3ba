/*
 * Builds the API DevicePrioritySetFailed event from the DTO of the same name, aliased
 * DtoDevicePrioritySetFailed, for the DEVICE_PRIORITY_ON_FAILED message and the
 * DevicePrioritySetFailed event type.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DevicePriority;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePriorityDtos;
using DevicePrioritySetFailed = Belretor.RENTEVAN.API.Client.Devices.DevicePriority.DevicePrioritySetFailed;
using DtoDevicePrioritySetFailed = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePriorityDtos.DevicePrioritySetFailed;
namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class  DevicePrioritySetFailedFormatter :
        SubscriptionFormatter<DevicePrioritySetFailed, DtoDevicePrioritySetFailed>
    {
        public DevicePrioritySetFailedFormatter() 
            : base(ClientMessageId.DEVICE_PRIORITY_ON_FAILED, (ushort)SubscriptionEventType.DevicePrioritySetFailed)
        {
        }

        /// <summary>
        /// The priority passes through unchanged, and the reason code is cast without a check to
        /// the nested DevicePrioritySetFailed.FailReason enum. The fourth constructor argument is
        /// always null here; nothing from the DTO is passed for it.
        /// </summary>
        protected override DevicePrioritySetFailed CreateEvent(DtoDevicePrioritySetFailed dto) =>
            new DevicePrioritySetFailed(
                (DeviceId) dto.DeviceId,
                dto.Priority,
                (DevicePrioritySetFailed.FailReason) dto.Reason,
                null);
    }
}
