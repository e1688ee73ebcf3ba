/*
 * Turns a message-sent DTO into a MessageSent event. The constructor gives the base formatter this
 * kind's protocol message id and subscription event number.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Messages;
    using ClientMessageDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientMessageDtos;

    internal class MessageSentFormatter : SubscriptionFormatter<MessageSent, ClientMessageDtos.MessageSent>
    {
        public MessageSentFormatter()
            : base(ClientMessageId.MESSAGE_SENT, (ushort)SubscriptionEventType.MessageSent)
        {
        }

        protected override MessageSent CreateEvent(ClientMessageDtos.MessageSent dto)
        {
            // The text is handed over exactly as received, and the device id is wrapped in a
            // DeviceId.
            return new MessageSent(new DeviceId(dto.DeviceId), dto.Text);
        }
    }
}
