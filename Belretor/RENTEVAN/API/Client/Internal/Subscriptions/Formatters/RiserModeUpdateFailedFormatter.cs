/*
 * Turns a riser mode update failure DTO into a RiserModeUpdateFailed event. The constructor gives
 * the base the protocol message id and the subscription event number for this failure.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.RiserTrackers;
    using Belretor.RENTEVAN.API.Common;

    using ClientRiserTrackerDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRiserTrackerDtos;

    internal class RiserModeUpdateFailedFormatter : SubscriptionFormatter<RiserModeUpdateFailed, ClientRiserTrackerDtos.RiserModeUpdateFailed>
    {
        public RiserModeUpdateFailedFormatter()
            : base(ClientMessageId.RISER_MODE_UPDATE_FAILED, (ushort)SubscriptionEventType.RiserModeUpdateFailed)
        {
        }

        protected override RiserModeUpdateFailed CreateEvent(ClientRiserTrackerDtos.RiserModeUpdateFailed dto)
        {
            // Two plain numeric casts happen here, one for the requested mode and one for the
            // reason. Neither checks that the value names a defined member.
            return new RiserModeUpdateFailed(new DeviceId(dto.DeviceId), (RiserModes)dto.RiserMode, (RiserModeUpdateFailedReason)dto.Reason);
        }
    }
}
