/*
 * Builds an ITransport for a given id and endpoint, wiring four callbacks for opening, incoming
 * packages, errors and closing.
 */
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.Protocol.Core.Protocol;
using System;
using System.Net;
using System.Net.Sockets;

namespace Belretor.RENTEVAN.API.Core.Transport {

    internal interface ITransportFactory {

        /// <summary>
        /// onClosed receives a socket error code plus an exception, while onError receives an
        /// APIException.
        /// </summary>
        ITransport Create(Guid id, IPEndPoint endPoint, Action onOpened, Action<MessagePackage> onMessage, Action<APIException> onError, Action<SocketError, Exception> onClosed);
    }
}
