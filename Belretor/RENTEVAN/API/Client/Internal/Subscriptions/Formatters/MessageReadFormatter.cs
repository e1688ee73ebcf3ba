/*
 * Turns a message-read DTO into a MessageRead event. The constructor passes the base the protocol
 * message id and the subscription event number for this message kind.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Messages;
    using ClientMessageDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientMessageDtos;

    internal class MessageReadFormatter : SubscriptionFormatter<MessageRead, ClientMessageDtos.MessageRead>
    {
        public MessageReadFormatter()
            : base(ClientMessageId.MESSAGE_READ, (ushort)SubscriptionEventType.MessageRead)
        {
        }

        protected override MessageRead CreateEvent(ClientMessageDtos.MessageRead dto)
        {
            // The only data carried over is the device id, wrapped in a DeviceId.
            return new MessageRead(new DeviceId(dto.DeviceId));
        }
    }
}
