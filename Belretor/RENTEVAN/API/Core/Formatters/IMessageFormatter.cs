using System;

namespace Belretor.RENTEVAN.API.Core.Formatters {

    /// <summary>
    /// Форматтер для сообщения
    /// </summary>
    public interface IMessageFormatter : IFormatter {

        /// <summary>
        /// ID сообщения
        /// </summary>
        ushort MessageId { get; }

        /// <summary>
        /// Тип сообщения
        /// </summary>
        Type MessageType { get; }
    }
}
