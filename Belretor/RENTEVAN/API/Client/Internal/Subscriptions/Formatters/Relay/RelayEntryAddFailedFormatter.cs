/*
 * Turns a relay-entry add-failure DTO into a RelayEntryAddFailed event. The constructor hands the
 * base formatter the protocol message id and the subscription event number for this case.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons.Relay;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.Relay
{
    using ClientRelayDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRelayDtos;

    internal class RelayEntryAddFailedFormatter : SubscriptionFormatter<RelayEntryAddFailed, ClientRelayDtos.RelayEntryAddFailed>
    {
        public RelayEntryAddFailedFormatter()
            : base(ClientMessageId.RELAY_ENTRY_ADD_FAILED, (ushort)SubscriptionEventType.RelayEntryAddFailed)
        {
        }

        protected override RelayEntryAddFailed CreateEvent(ClientRelayDtos.RelayEntryAddFailed dto)
        {
            // The relay id is wrapped as a DeviceId, the entry identifier is passed as-is, and the
            // status is cast by number to StatusCode with no range check.
            return new RelayEntryAddFailed(new DeviceId(dto.RelayId), dto.RelayEntryIdentifier, (StatusCode)dto.Status);
        }
    }
}
