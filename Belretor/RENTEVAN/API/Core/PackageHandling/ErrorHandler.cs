/*
 * Turns an incoming CloseConnection package that has an empty correlation id into a
 * BadRequestException carrying the payload decoded as UTF-8, and publishes it on the event bus as
 * a TransportError. Any other package goes on to the next step unchanged.
 */
using System;
using System.Text;
using Belretor.RENTEVAN.API.Core.Connection.Commands;
using Belretor.RENTEVAN.API.Core.Connection.Events;
using Belretor.RENTEVAN.API.Core.Messaging.EventBus;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Common.Protocol;
using Belretor.RENTEVAN.API.Common.Transport;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.PackageHandling {
    internal class ErrorHandler : IPackageHandler {
        private readonly IEventBus _eventBus;

        public ErrorHandler(IEventBus eventBus) {
            _eventBus = eventBus;
        }

        public void HandlePackage(MessagePackage package, Action<MessagePackage> next) {
            if (package.MessageId == (ushort)ProtocolMessageType.CloseConnection && package.CorrelationId == Guid.Empty) {
                // The decode runs inside ExceptionHelper.Suppress, and a null or empty result is
                // shown as '<no message>' in the error text.
                var message = ExceptionHelper.Suppress(() => Encoding.UTF8.GetString(package.Data));
                var exception = new BadRequestException($"Error received from server. Error: '{(string.IsNullOrEmpty(message) ? "<no message>" : message)}'");
                _eventBus.Publish(new TransportError(exception));
                // Returning here consumes the package, so later pipeline steps never see it.
                return;
            }

            next(package);
        }
    }
}
