/*
 * Turns a set-lock failure DTO into a SetLockFailed event. The constructor gives the base the
 * protocol message id and the subscription event number for this failure.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;

using System.Linq;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock;
    using Belretor.RENTEVAN.API.Common;
    using ClientDeviceFunctionalityDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos;

    internal class SetLockFailedFormatter : SubscriptionFormatter<SetLockFailed, ClientDeviceFunctionalityDtos.SetLockFailed>
    {
        public SetLockFailedFormatter()
            : base(ClientMessageId.DEVICE_SET_LOCK_FAILED, (ushort)SubscriptionEventType.DeviceSetLockFailed)
        {
        }

        protected override SetLockFailed CreateEvent(ClientDeviceFunctionalityDtos.SetLockFailed dto)
        {
            var deviceId = new DeviceId(dto.DeviceId);
            // The reason is converted through Enumeration.Cast, unlike the scan-window failure
            // formatter, which casts the same reason type directly.
            var reason = Enumeration.Cast<Devices.Functionality.FailOperationReason>(dto.Reason);
            // Argument order is device, lock, multicast flag, reason. The lock and multicast
            // values pass through unchanged, as they do in the sent and succeeded variants.
            return new SetLockFailed(deviceId, dto.Lock, dto.Multicast, reason);
        }
    }
}
