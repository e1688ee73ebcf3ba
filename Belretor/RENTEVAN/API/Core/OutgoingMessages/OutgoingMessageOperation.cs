/*
 * Wraps one outgoing message together with its formatter, serializer and completion.
 * CreateOutgoingPackage builds the wire package through the formatter, while Complete and Fail
 * pass the send's outcome to the completion.
 */
using System;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Common.Threading;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.OutgoingMessages
{
    internal class OutgoingMessageOperation<TMessage> : IOutgoingMessageOperation
        where TMessage : IOutgoingMessage
    {
        private readonly TMessage _message;
        private readonly TaskCompletion<VoidResult> _completion;
        private readonly IOutgoingMessageFormatter<TMessage> _formatter;
        private readonly ISerializer<byte[]> _serializer;

        /// <summary>
        /// Identifies the operation in ToString; it is generated independently of the Guid passed
        /// when the package is built.
        /// </summary>
        public Guid Id { get; }

        public IMessageFormatter Formatter => _formatter;

        public OutgoingMessageOperation(TMessage message, 
            TaskCompletion<VoidResult> completion, 
            IOutgoingMessageFormatter<TMessage> formatter, 
            ISerializer<byte[]> serializer)
        {
            Id = Guid.NewGuid();

            _message = message;
            _completion = completion;
            _formatter = formatter;
            _serializer = serializer;
        }

        public MessagePackage CreateOutgoingPackage()
        {
            // A new Guid is passed on every call, so two calls hand the formatter two different
            // values.
            return _formatter.CreatePackageFromMessage(_message, Guid.NewGuid(), _serializer);
        }

        public void Complete()
        {
            _completion.Complete();
        }

        public void Fail(Exception exception)
        {
            _completion.Fail(exception);
        }

        public override string ToString()
        {
            return $"Request Message Type: '{typeof(TMessage).Name}', Id: '{Id:D}', Message: [{_message}], Formatter: [{_formatter}]";
        }
    }
}
