using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.IncomingMessages {

    /// <summary>
    /// Форматер для входящего сообщения
    /// </summary>
	public interface IIncomingMessageFormatter<out TMessage> : IMessageFormatter where TMessage : IIncomingMessage {

        /// <summary>
        /// Создать входящее сообщение из пакета данных
        /// </summary>
        /// <param name="package">Пакет</param>
        /// <param name="serializer">Сериализотор</param>
        TMessage CreateMessageFromPackage(MessagePackage package, ISerializer<byte[]> serializer);
    }
}
