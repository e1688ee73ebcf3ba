using System;

namespace Belretor.RENTEVAN.API.Core.Messaging.EventBus
{
    /// <summary>
    /// Шина обработки событий
    /// </summary>
    internal interface IEventBus
    {
        /// <summary>
        /// Зарегистрировать обработчик события
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handler"></param>
        void RegisterHandler<T>(Action<T> handler) where T : IEvent;

        /// <summary>
        /// Опубликовать событие
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="event"></param>
        void Publish<T>(T @event) where T : IEvent;
    }
}
