/*
 * Turns a riser G-count read failure DTO into a RiserGCountGetFailed event. The constructor gives
 * the base formatter the protocol message id and the subscription event number for this failure.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.RiserTrackers;
    using Belretor.RENTEVAN.API.Common;

    using ClientRiserTrackerDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRiserTrackerDtos;

    internal class RiserGCountGetFailedFormatter : SubscriptionFormatter<RiserGCountGetFailed, ClientRiserTrackerDtos.RiserGCountGetFailed>
    {
        public RiserGCountGetFailedFormatter()
            : base(ClientMessageId.RISER_G_COUNT_GET_FAILED, (ushort)SubscriptionEventType.RiserGCountGetFailed)
        {
        }

        protected override RiserGCountGetFailed CreateEvent(ClientRiserTrackerDtos.RiserGCountGetFailed dto)
        {
            // The threshold passes through so the event shows which count request failed. The
            // reason is cast by number, so an unlisted wire value becomes an unnamed
            // RiserGCountGetFailedReason value.
            return new RiserGCountGetFailed(new DeviceId(dto.DeviceId),
                                            dto.Threshold,
                                            (RiserGCountGetFailedReason)dto.Reason);
        }
    }
}
