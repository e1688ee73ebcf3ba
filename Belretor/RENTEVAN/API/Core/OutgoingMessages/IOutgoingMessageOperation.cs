using Belretor.RENTEVAN.API.Core.Connection;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.Protocol.Core.Protocol;
using System;

namespace Belretor.RENTEVAN.API.Core.OutgoingMessages {

    /// <summary>
    /// Внутренняя операция для отправки сообщения
    /// </summary>
    internal interface IOutgoingMessageOperation {

        /// <summary>
        /// Id операции
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// The formatter supplies the message id used to build the outgoing package.
        /// </summary>
        IMessageFormatter Formatter { get; }

        /// <summary>
        /// Создать исходящий пакет.
        /// Вызывается из OutgoingMessageProcessor в потоке до IConnectionMarshaller.
        /// </summary>
        MessagePackage CreateOutgoingPackage();

        /// <summary>
        /// Завершить операцию.
        /// Вызывается из IConnectionMarshaller или из CommandBus в потоке.
        /// </summary>
        void Complete();

        /// <summary>
        /// Завершить операцию с ошибкой.
        /// Вызывается из IConnectionMarshaller или из CommandBus в потоке.
        /// </summary>
        void Fail(Exception exception);
    }
}
