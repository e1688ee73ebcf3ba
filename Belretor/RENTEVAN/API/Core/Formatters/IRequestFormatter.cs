namespace Belretor.RENTEVAN.API.Core.Formatters {

    /// <summary>
    /// Форматтер для запроса
    /// </summary>
    public interface IRequestFormatter : IFormatter {

        /// <summary>
        /// Id ассоциированного сообщения запроса
        /// </summary>
        ushort RequestMessageId { get; }

        /// <summary>
        /// Id ассоциированного сообщения ответа
        /// </summary>
        ushort ResponseMessageId { get; }
    }
}
