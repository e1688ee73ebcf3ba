/*
 * Wraps a SendMessage request's device id and text in the protocol SendMessage object sent under
 * MESSAGE_SEND, and turns the RequestCompleted reply into a SendMessageResult.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Messages;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    using Response = SendMessageResult;
    using Request = Protocol.Client.Dto.ClientMessageDtos.SendMessage;
    using RequestResult = Protocol.Core.Dto.CommonDtos.RequestCompleted;

    internal class SendMessageFormatter : OutgoingRequestFormatter<SendMessage, Response, Request, RequestResult>
    {
        public SendMessageFormatter() : base(
            ClientMessageId.MESSAGE_SEND,
            ClientMessageId.MESSAGE_SEND_COMPLETED)
        { }

        /// <summary>
        /// The device id is converted with an explicit ulong cast, and the text is passed
        /// unchanged.
        /// </summary>
        protected override Request CreateDataObjectFromRequest(SendMessage request) => 
            new Request((ulong) request.DeviceId, request.Text);

        /// <summary>
        /// The status is cast directly to the result enum.
        /// </summary>
        protected override Response CreateResponseFromDataObject(RequestResult dto) 
            => new Response((Response.RequestStatus) dto.Status, dto.Error);
    }
}
