/*
 * Builds the GetRelayEntries query for a relay and one entry identifier, sent under
 * RELAY_ENTRIES_GET. It rebuilds the returned protocol relay entries as API RelayEntry objects
 * inside a GetRelayEntriesResponse, together with the relay id, status and error.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Beacons.Relay;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;
using Entry = Belretor.RENTEVAN.API.Client.Beacons.Relay.RelayEntry;
using EntryResult = Belretor.RENTEVAN.Protocol.Client.Dto.ClientRelayDtos.RelayEntry;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    using Response = GetRelayEntriesResponse;
    using Request = Protocol.Client.Dto.ClientRelayDtos.GetRelayEntries;
    using RequestResult = Protocol.Client.Dto.ClientRelayDtos.GetRelayEntriesResult;

    internal class GetRelayEntriesFormatter : OutgoingRequestFormatter<GetRelayEntriesRequest, Response, Request, RequestResult>
    {
        public GetRelayEntriesFormatter() : base(
            ClientMessageId.RELAY_ENTRIES_GET,
            ClientMessageId.RELAY_ENTRIES_GET_RESULT)
        { }

        protected override Request CreateDataObjectFromRequest(GetRelayEntriesRequest request) => 
            new Request(request.RelayId.ToULong(), request.RelayEntryIdentifier);

        protected override Response CreateResponseFromDataObject(RequestResult dto)
        {
            // Each wire entry's Priority byte carries two fields: the high four bits become the
            // RelayEntryType and the low four bits the priority, so 0x23 gives type 2 and priority
            // 3. If dto.Entries is null, the ?. yields null and the response gets a null list, not
            // an empty one.
            var entries = dto.Entries?.Select(e => new Entry(
                new DeviceId(e.RelayId),
                e.RelayEntryIdentifier,
                (RelayEntryType) (e.Priority >> 4),
                e.SignalRadius,
                (byte) (e.Priority & 0x0F),
                e.OnEnterRadiusDelay,
                (RelayState) e.OnEnterRadiusAction,
                e.OnLeaveRadiusDelay,
                (RelayState) e.OnLeaveRadiusAction)
            ).ToList();

            return new Response(
                new DeviceId(dto.RelayId),
                entries,
                (StatusCode) dto.Status,
                dto.Error);
        }
    }
}
