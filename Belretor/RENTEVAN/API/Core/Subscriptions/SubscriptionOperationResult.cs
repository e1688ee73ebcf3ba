namespace Belretor.RENTEVAN.API.Core.Subscriptions {

    /// <summary>
    /// Stored as a byte; FinishSubscribe and FinishUnsubscribe close one operation but keep the
    /// subscription registered.
    /// </summary>
    internal enum SubscriptionOperationResult : byte {

        /// <summary>
        /// Без действий
        /// </summary>
        Nothing,

        /// <summary>
        /// Сбросить подписку
        /// </summary>
        Drop,

        /// <summary>
        /// Завершить операцию подписки
        /// </summary>
        FinishSubscribe,

        /// <summary>
        /// Завершить операцию отписки
        /// </summary>
        FinishUnsubscribe,

        /// <summary>
        /// Отправить повторный запрос
        /// </summary>
        Retry
    }
}
