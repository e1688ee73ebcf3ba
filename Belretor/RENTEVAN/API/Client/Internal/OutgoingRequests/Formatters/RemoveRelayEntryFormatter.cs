/*
 * Maps a RemoveRelayEntryRequest to the RemoveRelayEntry message sent under RELAY_ENTRY_REMOVE,
 * and maps the result back into a RemoveRelayEntryResponse.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons.Relay;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    using Response = RemoveRelayEntryResponse;
    using Request = Protocol.Client.Dto.ClientRelayDtos.RemoveRelayEntry;
    using RequestResult = Protocol.Client.Dto.ClientRelayDtos.RemoveRelayEntryResult;

    internal class RemoveRelayEntryFormatter : OutgoingRequestFormatter<RemoveRelayEntryRequest, Response, Request, RequestResult>
    {
        public RemoveRelayEntryFormatter() : base(
            ClientMessageId.RELAY_ENTRY_REMOVE,
            ClientMessageId.RELAY_ENTRY_REMOVE_RESULT)
        { }

        protected override Request CreateDataObjectFromRequest(RemoveRelayEntryRequest request) =>
            new Request((ulong) request.RelayId, request.RelayEntryIdentifier);

        /// <summary>
        /// The result echoes the relay id and entry identifier, so the response states which entry
        /// its status refers to. The status is a plain numeric cast to StatusCode, and the error is
        /// passed through unchanged.
        /// </summary>
        protected override Response CreateResponseFromDataObject(RequestResult dto) =>
            new Response(new DeviceId(dto.RelayId), dto.RelayEntryIdentifier, (StatusCode) dto.Status, dto.Error);
    }
}
