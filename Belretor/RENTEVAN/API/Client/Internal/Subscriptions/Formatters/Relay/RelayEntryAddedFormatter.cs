/*
 * Turns a relay-entry-added DTO into a RelayEntryAdded event. The base constructor receives the
 * protocol message id and the subscription event number for this message kind.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons.Relay;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.Relay
{
    using ClientRelayDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRelayDtos;

    internal class RelayEntryAddedFormatter : SubscriptionFormatter<RelayEntryAdded, ClientRelayDtos.RelayEntryAdded>
    {
        public RelayEntryAddedFormatter()
            : base(ClientMessageId.RELAY_ENTRY_ADDED, (ushort)SubscriptionEventType.RelayEntryAdded)
        {
        }

        protected override RelayEntryAdded CreateEvent(ClientRelayDtos.RelayEntryAdded dto)
        {
            // The relay id, not a device id, is wrapped as the event's DeviceId. The entry
            // identifier passes through unchanged.
            return new RelayEntryAdded(new DeviceId(dto.RelayId), dto.RelayEntryIdentifier);
        }
    }
}
