/*
 * Base for incoming-message formatters. It fixes the wire message id and the message type at
 * construction, deserializes a package's Data into TData with the given serializer, and passes
 * that to the subclass's CreateMessage to build the TMessage.
 */
using System;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.IncomingMessages
{
    public abstract class IncomingMessageFormatter<TMessage, TData> : IIncomingMessageFormatter<TMessage>
        where TMessage : IIncomingMessage
    {
        protected IncomingMessageFormatter(ushort messageId)
        {
            MessageId = messageId;
            MessageType = typeof(TMessage);
        }

        public ushort MessageId { get; }
        public Type MessageType { get; }

        /// <summary>
        /// Decodes the message payload (TData, then optional metadata) and builds the message.
        /// </summary>
        public TMessage CreateMessageFromPackage(MessagePackage package, ISerializer<byte[]> serializer)
        {
            // The serializer's out value is discarded; only the deserialized TData is used.
            var dto = serializer.Deserialize<TData>(package.Data, out _);
            return CreateMessage(dto);
        }

        protected abstract TMessage CreateMessage(TData dto);
    }
}
