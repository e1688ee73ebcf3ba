namespace Belretor.RENTEVAN.API.Core.OutgoingRequests {

    /// <summary>
    /// Результат обработки ответного пакета
    /// </summary>
	internal enum OperationResult {

        /// <summary>
        /// Операция завершена
        /// </summary>
        Finish,

        /// <summary>
        /// Операция нуждается в новой отправке запроса
        /// </summary>
        Retry
    }
}
