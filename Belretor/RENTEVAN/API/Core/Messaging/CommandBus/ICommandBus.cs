using System;

namespace Belretor.RENTEVAN.API.Core.Messaging.CommandBus
{
    /// <summary>
    /// Шина обработки команд
    /// </summary>
    internal interface ICommandBus
    {
        /// <summary>
        /// Зарегистрировать обработчик события
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handler"></param>
        void RegisterHandler<T>(Action<T> handler) where T : ICommand;

        /// <summary>
        /// Отправить команду обработчикам
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="command"></param>
        void Send<T>(T command) where T : ICommand;
    }
}
