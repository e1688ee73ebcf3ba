namespace Belretor.RENTEVAN.API.Core.Subscriptions {

    internal enum SubscriptionStatus : byte {

        /// <summary>
        /// Подписка оформлена, ожидается ответ
        /// </summary>
        Subscribing,

        /// <summary>
        /// Подписка активна
        /// </summary>
        Subscribed,

        /// <summary>
        /// Подписка деактивирована, ожидается ответ
        /// </summary>
        Unsubscribing,

        /// <summary>
        /// Подписка деактивирована
        /// </summary>
        Unsubscribed,

        /// <summary>
        /// Подписка сброшена
        /// </summary>
        Dropped
    }
}
