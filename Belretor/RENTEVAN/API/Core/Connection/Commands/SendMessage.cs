/*
 * Command carrying an outgoing message operation to be sent; it only wraps the operation given.
 */
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.API.Core.OutgoingMessages;

namespace Belretor.RENTEVAN.API.Core.Connection.Commands
{
    internal class SendMessage : ICommand
    {
        public IOutgoingMessageOperation Message { get; }

        public SendMessage(IOutgoingMessageOperation message)
        {
            Message = message;
        }
    }
}
