/*
 * Turns a riser-tracker angle DTO into a RiserAngleUpdated event. The constructor passes the base
 * the protocol message id and the subscription event number for angle updates.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.RiserTrackers;
    using Belretor.RENTEVAN.API.Common;

    using ClientRiserTrackerDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRiserTrackerDtos;

    internal class RiserAngleUpdatedFormatter : SubscriptionFormatter<RiserAngleUpdated, ClientRiserTrackerDtos.AngleUpdated>
    {
        public RiserAngleUpdatedFormatter()
            : base(ClientMessageId.RISER_ANGLE_UPDATED, (ushort)SubscriptionEventType.RiserAngleUpdated)
        {
        }

        protected override RiserAngleUpdated CreateEvent(ClientRiserTrackerDtos.AngleUpdated dto)
        {
            // The angle is forwarded exactly as the DTO holds it, with no conversion or bounds
            // check. Only the device id is wrapped.
            return new RiserAngleUpdated(new DeviceId(dto.DeviceId), dto.Angle);
        }
    }
}
