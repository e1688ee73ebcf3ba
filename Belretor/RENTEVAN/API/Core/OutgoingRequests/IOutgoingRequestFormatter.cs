using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Protocol.Core.Protocol;
using System;

namespace Belretor.RENTEVAN.API.Core.OutgoingRequests {

    /// <summary>
    /// Форматер запроса
    /// </summary>
	public interface IOutgoingRequestFormatter<in TRequest, out TResponse> : IRequestFormatter where TRequest : IOutgoingRequest<TResponse> {

        /// <summary>
        /// Создать пакет данных из запроса
        /// </summary>
        MessagePackage CreatePackageFromRequest(TRequest request, Guid correlationId, ISerializer<byte[]> serializer);

        /// <summary>
        /// Создать сообщение ответа из пакета данных
        /// </summary>
        TResponse CreateResponseFromPacage(MessagePackage package, ISerializer<byte[]> serializer);
    }
}
