using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Common.MessageHandlers;
using Belretor.RENTEVAN.API.Core.Connection;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.API.Core.Messaging.Marshaller;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Protocol.Core.Protocol;
using System;

namespace Belretor.RENTEVAN.API.Core.IncomingMessages {

    /// <summary>
    /// Обработчик получения сообщения
    /// </summary>
    internal interface IMessageReceiveHandler {

        /// <summary>
        /// Id обработчика
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// The formatter tells which message id this handler receives, so incoming packages can be
        /// matched to it.
        /// </summary>
        IMessageFormatter Formatter { get; }

        /// <summary>
        /// Обработать входящий пакет.
        /// Вызывается из CommandBus в потоке до IConnectionMarshaller.
        /// </summary>
        /// <param name="package"></param>
        MessageHandlerOperationResult ProcessIncomingPackage(MessagePackage package);

        /// <summary>
        /// Завершить обработку и отправить в EventBus сообщение о том что он больше не нужен.
        /// Внимание!!! Нужен для отправки запроса в попытке сделать Reconnect.
        /// Вызывается из IConnectionMarshaller или из CommandBus в потоке.
        /// </summary>
        /// <remarks>
        /// Используется в операциях запроса
        /// </remarks>
        void Complete();

        /// <summary>
        /// Завершить обработку и отправить в EventBus сообщении о том что он неисправен.
        /// Вызывается из IConnectionMarshaller или из CommandBus в потоке.
        /// </summary>
        /// <remarks>
        /// Используется в операциях отправки, операциях запроса
        /// </remarks>
        void Drop(MessageHandlerDropReason reason, APIException exception = null);
    }
}
