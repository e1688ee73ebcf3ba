using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.Protocol.Core.Protocol;
using System;

namespace Belretor.RENTEVAN.API.Core.OutgoingRequests {

    /// <summary>
    /// Внутренняя операция для запроса
    /// </summary>
    internal interface IOutgoingRequestOperation {

        /// <summary>
        /// Id операции
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Holds both request and response message ids, so a reply can be matched back to this
        /// operation.
        /// </summary>
        IRequestFormatter Formatter { get; }

        /// <summary>
        /// Создать пакет запроса.
        /// Вызывается из OutgoingRequestProcessor в потоке до IConnectionMarshaller.
        /// </summary>
        MessagePackage CreateRequestPackage(Guid correlationId);

        /// <summary>
        /// Обработать входящий пакет.
        /// Вызывается из IConnectionMarshaller или из CommandBus в потоке.
        /// </summary>
        OperationResult ProcessIncomingPackage(MessagePackage package);

        /// <summary>
        /// Завершить операцию с ошибкой.
        /// Вызывается из IConnectionMarshaller или из CommandBus в потоке.
        /// </summary>
        void Fail(Exception exception);
    }
}
