using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.Subscriptions {

    /// <summary>
    /// Форматер подписки
    /// </summary>
    public interface ISubscriptionFormatter : IFormatter {

        /// <summary>
        /// Id сообщения подписки
        /// </summary>
        ushort SubscriptionMessageId { get; }

        /// <summary>
        /// Id сообщения события
        /// </summary>
        ushort EventId { get; }
    }

    /// <summary>
    /// Типизированный форматер подписки
    /// </summary>
    /// <typeparam name="TEvent"></typeparam>
	public interface ISubscriptionFormatter<out TEvent> : ISubscriptionFormatter where TEvent : IEvent {

        /// <summary>
        /// Создать событие из пакета данных
        /// </summary>
        /// <param name="package">Пакет данных</param>
        /// <param name="serializer">Сериализатор</param>
        TEvent CreateEventFromPackage(MessagePackage package, ISerializer<byte[]> serializer);
    }
}
