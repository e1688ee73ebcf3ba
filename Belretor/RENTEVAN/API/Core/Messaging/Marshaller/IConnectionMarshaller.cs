using System;

namespace Belretor.RENTEVAN.API.Core.Messaging.Marshaller {

    /// <summary>
    /// Маршаллер обрабатывает действия из очереди переданные из потоков которые не являются потоками соединения.
    /// </summary>
    internal interface IConnectionMarshaller {

        /// <summary>
        /// Запустить
        /// </summary>
        void Start();

        /// <summary>
        /// Остановить
        /// </summary>
        void Stop();

        /// <summary>
        /// Задать обработчик ошибок.
        /// </summary>
        void HandleErrors(Action<Exception> errorHandler);

        /// <summary>
        /// Передать действие в очередь
        /// </summary>
        /// <param name="execAction">Выполнение действия в рабочем потоке</param>
        /// <param name="cancelAction">Внимание!!! Может быть вызвана в другом потоке</param>
        bool Marshal(Action execAction, Action cancelAction);

        /// <summary>
        /// Marshal with nothing to run if the action is drained unrun.
        /// </summary>
        bool Marshal(Action execAction);

        /// <summary>
        /// After Stop, Marshal may return false instead of queuing, so callers check the result and
        /// rely on cancelAction for cleanup.
        /// </summary>
        bool IsStopped { get; }

    }
}
