/*
 * Immutable command holding a handler id, a drop reason and an exception, all fixed at
 * construction.
 */
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Common.MessageHandlers;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using System;

namespace Belretor.RENTEVAN.API.Core.Connection.Commands {

    /// <summary>
    /// Общая команда удаления обработчика по его идентификатору
    /// </summary>
    internal class UnregisterMessageHandler : ICommand {

        /// <summary>
        /// Guid of the handler to remove, the same kind of key as IMessageReceiveHandler.Id.
        /// </summary>
        public Guid Id { get; }

        public MessageHandlerDropReason Reason { get; }

        /// <summary>
        /// Stored as passed; the constructor does not check it for null.
        /// </summary>
        public APIException Exception { get; }

        public UnregisterMessageHandler(Guid id, MessageHandlerDropReason reason, APIException exception) {
            Id = id;
            Reason = reason;
            Exception = exception;
        }
    }
}
