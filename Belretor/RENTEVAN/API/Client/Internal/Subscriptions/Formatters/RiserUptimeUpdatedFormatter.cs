/*
 * Turns a riser uptime DTO into a RiserUptimeUpdated event. The constructor supplies the base
 * formatter with the protocol message id and the subscription event number for uptime updates.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.RiserTrackers;
    using Belretor.RENTEVAN.API.Common;

    using ClientRiserTrackerDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRiserTrackerDtos;

    internal class RiserUptimeUpdatedFormatter : SubscriptionFormatter<RiserUptimeUpdated, ClientRiserTrackerDtos.UptimeUpdated>
    {
        public RiserUptimeUpdatedFormatter()
            : base(ClientMessageId.RISER_UPTIME_UPDATED, (ushort)SubscriptionEventType.RiserUptimeUpdated)
        {
        }

        protected override RiserUptimeUpdated CreateEvent(ClientRiserTrackerDtos.UptimeUpdated dto)
        {
            // The days-since-reset count is forwarded unchanged alongside the wrapped device id.
            return new RiserUptimeUpdated(new DeviceId(dto.DeviceId), dto.DaysSinceReset);
        }
    }
}
