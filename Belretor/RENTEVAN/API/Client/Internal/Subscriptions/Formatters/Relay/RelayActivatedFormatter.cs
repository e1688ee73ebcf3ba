/*
 * Turns a relay-activated DTO into a RelayActivated event. The constructor gives the base the
 * protocol message id and the subscription event number for relay activation.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.Relay
{
    using Beacons.Relay;
    using ClientRelayDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRelayDtos;

    internal class RelayActivatedFormatter : SubscriptionFormatter<RelayActivated, ClientRelayDtos.RelayActivated>
    {
        public RelayActivatedFormatter()
            : base(ClientMessageId.RELAY_ACTIVATED, (ushort)SubscriptionEventType.RelayActivated)
        {
        }

        protected override RelayActivated CreateEvent(ClientRelayDtos.RelayActivated dto)
        {
            // Both ids become DeviceId values, with the relay first and the device second.
            // Swapping them would still compile, so the order matters. The RSSI passes through
            // unchanged.
            return new RelayActivated(new DeviceId(dto.RelayId), new DeviceId(dto.DeviceId), dto.ObservedRssi);
        }
    }
}
