/*
 * Turns a riser mode statistics DTO into a RiserModeStatisticsUpdated event. The constructor hands
 * the base formatter the protocol message id and the subscription event number for these
 * statistics.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.RiserTrackers;
    using Belretor.RENTEVAN.API.Common;

    using ClientRiserTrackerDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRiserTrackerDtos;

    internal class RiserModeStatisticsUpdatedFormatter : SubscriptionFormatter<RiserModeStatisticsUpdated, ClientRiserTrackerDtos.RiserModeStatisticsUpdated>
    {
        public RiserModeStatisticsUpdatedFormatter()
            : base(ClientMessageId.RISER_MODE_STATISTICS_UPDATED, (ushort)SubscriptionEventType.RiserModeStatisticsUpdated)
        {
        }

        protected override RiserModeStatisticsUpdated CreateEvent(ClientRiserTrackerDtos.RiserModeStatisticsUpdated dto)
        {
            // Days active precedes days wet. Both values are passed as received, with no check
            // that one stays within the other.
            return new RiserModeStatisticsUpdated(new DeviceId(dto.DeviceId), dto.DaysActive, dto.DaysWet);
        }
    }
}
