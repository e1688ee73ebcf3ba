/*
 * Sends a relay state change as a SetRelayState message under RELAY_SET_STATE, and turns the
 * SetRelayStateResult reply into a SetRelayStateResponse.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons.Relay;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    using Response = SetRelayStateResponse;
    using Request = Protocol.Client.Dto.ClientRelayDtos.SetRelayState;
    using RequestResult = Protocol.Client.Dto.ClientRelayDtos.SetRelayStateResult;

    internal class SetRelayStateFormatter : OutgoingRequestFormatter<SetRelayStateRequest, Response, Request, RequestResult>
    {
        public SetRelayStateFormatter() : base(
            ClientMessageId.RELAY_SET_STATE,
            ClientMessageId.RELAY_SET_STATE_RESULT)
        { }

        /// <summary>
        /// The requested state goes out as its byte value after an explicit cast.
        /// </summary>
        protected override Request CreateDataObjectFromRequest(SetRelayStateRequest request) =>
            new Request((ulong) request.RelayId, (byte) request.State);

        /// <summary>
        /// The response carries only status and error; no relay id is read from the reply.
        /// </summary>
        protected override Response CreateResponseFromDataObject(RequestResult dto) =>
            new Response((Response.RequestStatus) dto.Status, dto.Error);
    }
}
