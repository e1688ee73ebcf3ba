/*
 * Converts a single-message lookup between the client API and the wire protocol. The constructor
 * pairs the MESSAGE_GET request id with its MESSAGE_GET_COMPLETED reply id. The request side packs
 * the device id, as a ulong, into a Get DTO. The reply side unpacks the GetCompleted DTO into an
 * API Message, or returns null when the reply carries no message.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Client.Messages;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientMessageDtos;
using static Belretor.RENTEVAN.Protocol.Core.Dto.Extensions;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class GetMessageFormatter : OutgoingRequestFormatter<GetMessage, RENTEVAN.API.Client.Messages.Message, Get, GetCompleted>
    {
        public GetMessageFormatter() : base(ClientMessageId.MESSAGE_GET, ClientMessageId.MESSAGE_GET_COMPLETED)
        {   
        }

        protected override Get CreateDataObjectFromRequest(GetMessage request)
        {
            return new Get(request.DeviceId.ToULong());
        }
        protected override RENTEVAN.API.Client.Messages.Message CreateResponseFromDataObject(GetCompleted dto)
        {
            Protocol.Client.Dto.ClientMessageDtos.Message msg = dto.Message;
                if (msg == null)
                return null;
            // Status is cast by numeric value between the protocol and API enumerations, and each
            // timestamp goes through FromDto only when present, so a missing sent, delivered or
            // read time stays null.
            return new Belretor.RENTEVAN.API.Client.Messages.Message(new DeviceId(msg.DeviceId), msg.Text, (RENTEVAN.API.Client.Messages.MessageStatus)msg.Status, msg.SentTime?.FromDto(), msg.DeliveredTime?.FromDto(), msg.ReadTime?.FromDto());
        }
    }
}
