/*
 * Maps a device lock-updated DTO onto a LockUpdated event. The constructor hands the base
 * formatter the protocol message id and the subscription event number that identify this message
 * kind.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Devices.Functionality.Lock;
    using Belretor.RENTEVAN.API.Common;
    using ClientDeviceFunctionalityDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos;

    internal class LockUpdatedFormatter : SubscriptionFormatter<LockUpdated, ClientDeviceFunctionalityDtos.LockUpdated>
    {
        public LockUpdatedFormatter()
            : base(ClientMessageId.DEVICE_LOCK_UPDATED, (ushort)SubscriptionEventType.DeviceLockUpdated)
        {
        }

        protected override LockUpdated CreateEvent(ClientDeviceFunctionalityDtos.LockUpdated dto)
        {
            // The lock value is passed on exactly as the DTO holds it. Only the raw device id is
            // wrapped in a DeviceId.
            return new LockUpdated(new DeviceId(dto.DeviceId), dto.Lock);
        }
    }
}
