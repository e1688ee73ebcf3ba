using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.MessageHandlers;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.API.Core.Messaging.EventBus;
using Belretor.RENTEVAN.API.Core.Messaging.Marshaller;
using Belretor.RENTEVAN.API.Core.OutgoingMessages;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Core.PackageHandling;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.API.Core.Transport;
using System;
using System.Net;

namespace Belretor.RENTEVAN.API.Core.Connection {
    /// <summary>
    /// Инфомация по соединению
    /// </summary>
    internal interface IConnectionAdapter {

        /// <summary>
        /// Id соединения
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Удаленный адрес для соединения к которому нужно выполнять подключение
        /// Для входящих соединений адрес не заполнен
        /// </summary>
        IPEndPoint RemoteAddress { get; }

        /// <summary>
        /// Настройки соединения
        /// </summary>
        ConnectionSettings Settings { get; }

        /// <summary>
        /// Текущий статус соединения
        /// </summary>
        ConnectionStatus Status { get; }

        /// <summary>
        /// Задать статус
        /// </summary>
        void SetStatus(ConnectionStatus status);
    }
}
