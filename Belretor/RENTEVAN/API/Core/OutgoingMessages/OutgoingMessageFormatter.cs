/*
 * Turns an outgoing message into a protocol package. The subclass's CreateDto builds the payload
 * object. The serializer encodes it together with the message's metadata when the message
 * implements IMetadataHolder. The result is wrapped with this formatter's message id, the caller's
 * correlation id, version 0 and no flags. MessageType reports TMessage.
 */
namespace Belretor.RENTEVAN.API.Core.OutgoingMessages
{
    using System;
    using Belretor.RENTEVAN.Common;
    using Common.Messaging;
    using Belretor.RENTEVAN.Common.Serialization;

    /// <summary>
    /// Each message type maps to one message id. The correlation id is supplied by the caller.
    /// </summary>
    public abstract class OutgoingMessageFormatter<TMessage, TData> : IOutgoingMessageFormatter<TMessage>
        where TMessage : IOutgoingMessage
    {
        #region Properties

        public ushort MessageId { get; }

        public Type MessageType { get; }

        #endregion

        #region Constructor

        protected OutgoingMessageFormatter(ushort messageId)
        {
            MessageId = messageId;
            // typeof(TMessage) is the generic argument, so a formatter declared for a base message
            // type reports that base type even when it formats a derived message.
            MessageType = typeof(TMessage);
        }

        #endregion

        #region Methods

        public Protocol.Core.Protocol.MessagePackage CreatePackageFromMessage(TMessage message, Guid correlationId, ISerializer<byte[]> serializer)
        {
            var dto = CreateDto(message);

            // When a message holds no metadata, null is serialized in its place.
            var data = (message is IMetadataHolder metadataHolder)
                ? serializer.Serialize(dto, metadataHolder.Metadata?.ToDto())
                : serializer.Serialize(dto, null);

            return new Protocol.Core.Protocol.MessagePackage(
                messageId: MessageId,
                version: 0,
                correlationId: correlationId,
                data: data,
                flags: Protocol.Core.Protocol.MessageFlags.NONE);
        }

        #endregion

        #region Abstract

        protected abstract TData CreateDto(TMessage message);

        #endregion
    }
}
