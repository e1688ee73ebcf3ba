/*
 * Turns a riser-mode-updated DTO into a RiserModeUpdated event. The base constructor gets the
 * protocol message id and the subscription event number for mode updates.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.RiserTrackers;
    using Belretor.RENTEVAN.API.Common;

    using ClientRiserTrackerDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRiserTrackerDtos;

    internal class RiserModeUpdatedFormatter : SubscriptionFormatter<RiserModeUpdated, ClientRiserTrackerDtos.RiserModeUpdated>
    {
        public RiserModeUpdatedFormatter()
            : base(ClientMessageId.RISER_MODE_UPDATED, (ushort)SubscriptionEventType.RiserModeUpdated)
        {
        }

        protected override RiserModeUpdated CreateEvent(ClientRiserTrackerDtos.RiserModeUpdated dto)
        {
            // The mode is cast by number to RiserModes, so an unlisted wire value passes through
            // as an unnamed mode.
            return new RiserModeUpdated(new DeviceId(dto.DeviceId), (RiserModes)dto.RiserMode);
        }
    }
}
