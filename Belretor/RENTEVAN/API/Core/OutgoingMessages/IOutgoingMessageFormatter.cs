using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Protocol.Core.Protocol;
using System;

namespace Belretor.RENTEVAN.API.Core.OutgoingMessages {

    /// <summary>
    /// Форматер для сообщения отправки
    /// </summary>
	public interface IOutgoingMessageFormatter<in TMessage> : IMessageFormatter where TMessage : IOutgoingMessage {

        /// <summary>
        /// Создать пакет сообщения данные из сообщения
        /// </summary>
        MessagePackage CreatePackageFromMessage(TMessage message, Guid correlationId, ISerializer<byte[]> serializer);
    }

}
