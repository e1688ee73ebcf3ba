/*
 * Turns a set-lock-sent DTO into a SetLockSent event. The constructor hands the base formatter the
 * protocol message id and the subscription event number for a sent lock request.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock;
    using Belretor.RENTEVAN.API.Common;
    using ClientDeviceFunctionalityDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos;

    internal class SetLockSentFormatter : SubscriptionFormatter<SetLockSent, ClientDeviceFunctionalityDtos.SetLockSent>
    {
        public SetLockSentFormatter()
            : base(ClientMessageId.DEVICE_SET_LOCK_SENT, (ushort)SubscriptionEventType.DeviceSetLockSent)
        {
        }

        protected override SetLockSent CreateEvent(ClientDeviceFunctionalityDtos.SetLockSent dto)
        {
            // The device id is wrapped, while the lock and the multicast flag pass through in that
            // order.
            return new SetLockSent(new DeviceId(dto.DeviceId), dto.Lock, dto.Multicast);
        }
    }
}
