/*
 * Turns a message-delivery-failure DTO into a MessageDeliveryFailed event. The base constructor
 * gets the protocol message id and the subscription event number that pair with it.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Messages;
    using ClientMessageDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientMessageDtos;

    internal class MessageDeliveryFailedFormatter : SubscriptionFormatter<MessageDeliveryFailed, ClientMessageDtos.MessageDeliveryFailed>
    {
        public MessageDeliveryFailedFormatter()
            : base(ClientMessageId.MESSAGE_DELIVERY_FAILED, (ushort)SubscriptionEventType.MessageDeliveryFailed)
        {
        }

        protected override MessageDeliveryFailed CreateEvent(ClientMessageDtos.MessageDeliveryFailed dto)
        {
            // The reason is cast by number, so an unlisted wire value yields an unnamed
            // MessageDeliveryFailedReason value instead of throwing.
            return new MessageDeliveryFailed(new DeviceId(dto.DeviceId), (MessageDeliveryFailedReason)dto.Reason);
        }
    }
}
