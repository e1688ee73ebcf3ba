using System;
using System.Net;

namespace Belretor.RENTEVAN.API.Core.Transport
{
    /// <summary>
    /// Транспорт
    /// </summary>
    public interface ITransport : IDisposable
    {
        /// <summary>
        /// The same id is passed to ITransportFactory.Create, so callbacks can be tied to this
        /// transport.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Удаленный адрес
        /// </summary>
        IPEndPoint RemoteEndPoint { get; }

        /// <summary>
        /// Локальный адрес
        /// </summary>
        IPEndPoint LocalEndPoint { get; }

        /// <summary>
        /// Закрыт
        /// </summary>
        bool IsClosed { get; }

        /// <summary>
        /// Запустить
        /// </summary>
        void Start();

        /// <summary>
        /// Отправить
        /// </summary>
        /// <param name="message">Пакет данных</param>
        void Send(ArraySegment<byte> message);

        /// <summary>
        /// Закрыть
        /// </summary>
        void Close();
    }
}
