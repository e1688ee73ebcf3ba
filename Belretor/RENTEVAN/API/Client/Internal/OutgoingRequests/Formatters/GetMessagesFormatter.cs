/*
 * Converts the reply to a request for all messages into an array of API Message objects. The
 * constructor ties the MESSAGE_GET_ALL request id to its MESSAGE_GET_ALL_COMPLETED reply id, and
 * only the reply side is overridden here.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Client.Messages;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientMessageDtos;
using static Belretor.RENTEVAN.Protocol.Core.Dto.Extensions;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.API.Common;
using System.Linq;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class GetMessagesFormatter : OutgoingRequestFormatter<GetMessages, RENTEVAN.API.Client.Messages.Message[], GetAllCompleted>
    {
        public GetMessagesFormatter() : base(ClientMessageId.MESSAGE_GET_ALL, ClientMessageId.MESSAGE_GET_ALL_COMPLETED)
        {   
        }

        protected override RENTEVAN.API.Client.Messages.Message[] CreateResponseFromDataObject(GetAllCompleted dto)
        {
            // Each protocol message maps the same way as in the single-message formatter, and a
            // null Messages list gives an empty array, so a non-null reply never yields null.
            return dto.Messages?.Select((msg) => new RENTEVAN.API.Client.Messages.Message(new DeviceId(msg.DeviceId), msg.Text, (RENTEVAN.API.Client.Messages.MessageStatus)msg.Status, msg.SentTime?.FromDto(), msg.DeliveredTime?.FromDto(), msg.ReadTime?.FromDto())).ToArray() ?? Array.Empty<RENTEVAN.API.Client.Messages.Message>();
        }
    }
}
