/*
 * Turns a set-lock success DTO into a SetLockSucceed event. The base constructor receives the
 * protocol message id and the subscription event number for a successful lock change.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock;
    using Belretor.RENTEVAN.API.Common;
    using ClientDeviceFunctionalityDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos;

    internal class SetLockSucceedFormatter : SubscriptionFormatter<SetLockSucceed, ClientDeviceFunctionalityDtos.SetLockSucceed>
    {
        public SetLockSucceedFormatter()
            : base(ClientMessageId.DEVICE_SET_LOCK_SUCCEED, (ushort)SubscriptionEventType.DeviceSetLockSucceed)
        {
        }

        protected override SetLockSucceed CreateEvent(ClientDeviceFunctionalityDtos.SetLockSucceed dto)
        {
            // This uses the same argument shape as the sent event: the wrapped device id, then the
            // lock, then the multicast flag, all taken straight from the DTO.
            return new SetLockSucceed(new DeviceId(dto.DeviceId), dto.Lock, dto.Multicast);
        }
    }
}
