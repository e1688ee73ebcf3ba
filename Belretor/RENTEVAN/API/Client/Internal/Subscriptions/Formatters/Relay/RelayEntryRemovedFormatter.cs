/*
 * Turns a relay-entry-removed DTO into a RelayEntryRemoved event. The constructor gives the base
 * formatter the protocol message id and the subscription event number for removals.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons.Relay;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.Relay
{
    using ClientRelayDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRelayDtos;

    internal class RelayEntryRemovedFormatter : SubscriptionFormatter<RelayEntryRemoved, ClientRelayDtos.RelayEntryRemoved>
    {
        public RelayEntryRemovedFormatter()
            : base(ClientMessageId.RELAY_ENTRY_REMOVED, (ushort)SubscriptionEventType.RelayEntryRemoved)
        {
        }

        protected override RelayEntryRemoved CreateEvent(ClientRelayDtos.RelayEntryRemoved dto)
        {
            // This builds the same shape as the added event, with the relay id wrapped as a
            // DeviceId followed by the untouched entry identifier.
            return new RelayEntryRemoved(new DeviceId(dto.RelayId), dto.RelayEntryIdentifier);
        }
    }
}
