/*
 * Turns a message-delivered DTO into a MessageDelivered event. The constructor supplies the base
 * with the protocol message id and the subscription event number for this message kind.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Messages;
    using ClientMessageDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientMessageDtos;

    internal class MessageDeliveredFormatter : SubscriptionFormatter<MessageDelivered, ClientMessageDtos.MessageDelivered>
    {
        public MessageDeliveredFormatter()
            : base(ClientMessageId.MESSAGE_DELIVERED, (ushort)SubscriptionEventType.MessageDelivered)
        {
        }

        protected override MessageDelivered CreateEvent(ClientMessageDtos.MessageDelivered dto)
        {
            // The event is built from the wrapped device id alone and receives no other argument.
            return new MessageDelivered(new DeviceId(dto.DeviceId));
        }
    }
}
