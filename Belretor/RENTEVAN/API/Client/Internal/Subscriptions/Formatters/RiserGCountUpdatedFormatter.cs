/*
 * Turns a riser G-count DTO into a RiserGCountUpdated event. The base constructor receives the
 * protocol message id and the subscription event number for G-count updates.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.RiserTrackers;
    using Belretor.RENTEVAN.API.Common;

    using ClientRiserTrackerDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRiserTrackerDtos;

    internal class RiserGCountUpdatedFormatter : SubscriptionFormatter<RiserGCountUpdated, ClientRiserTrackerDtos.RiserGCountUpdated>
    {
        public RiserGCountUpdatedFormatter()
            : base(ClientMessageId.RISER_G_COUNT_UPDATED, (ushort)SubscriptionEventType.RiserGCountUpdated)
        {
        }

        protected override RiserGCountUpdated CreateEvent(ClientRiserTrackerDtos.RiserGCountUpdated dto)
        {
            // The threshold comes before the acceleration count. Both are passed unchanged, so
            // keeping them in that order is the only guard against mixing them up.
            return new RiserGCountUpdated(new DeviceId(dto.DeviceId), dto.Threshold, dto.AccelerationCount);
        }
    }
}
