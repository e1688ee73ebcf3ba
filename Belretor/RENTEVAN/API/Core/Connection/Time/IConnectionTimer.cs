namespace Belretor.RENTEVAN.API.Core.Connection.Time {
    /// <summary>
    /// Глобальный таймер
    /// </summary>
    internal interface IConnectionTimer {

        /// <summary>
        /// Запустить
        /// </summary>
        void Start();

        /// <summary>
        /// Остановить
        /// </summary>
        void Stop();
    }
}
