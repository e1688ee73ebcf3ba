/*
 * Command carrying an incoming-message handler to be registered; it holds only the handler
 * reference.
 */
using Belretor.RENTEVAN.API.Core.IncomingMessages;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;

namespace Belretor.RENTEVAN.API.Core.Connection.Commands
{
    internal class RegisterMessageHandler : ICommand
    {
        public IMessageReceiveHandler Handler { get; }

        public RegisterMessageHandler(IMessageReceiveHandler handler)
        {
            Handler = handler;
        }
    }
}
