using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Common.Subscriptions;
using Belretor.RENTEVAN.API.Core.Connection;
using Belretor.RENTEVAN.Protocol.Core.Protocol;
using System;

namespace Belretor.RENTEVAN.API.Core.Subscriptions {

    internal interface ISubscription {

        /// <summary>
        /// Id подписки
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Moves from Subscribing to Subscribed, then Unsubscribing to Unsubscribed; Dropped can be
        /// reached from any state.
        /// </summary>
        SubscriptionStatus Status { get; }

        /// <summary>
        /// Holds both the subscription message id and the event id, so replies and later events can
        /// both be routed here.
        /// </summary>
        ISubscriptionFormatter Formatter { get; }

        /// <summary>
        /// The operation id lets the server reply be tied to this subscribe attempt; a Retry builds
        /// a new package.
        /// </summary>
        MessagePackage CreateSubscribePackage(Guid operationId);

        /// <summary>
        /// Uses a separate operation id from the subscribe package, so an unsubscribe reply is not
        /// mistaken for a subscribe reply.
        /// </summary>
        MessagePackage CreateUnsubscribePackage(Guid operationId);

        /// <summary>
        /// Выполнить подписку.
        /// Вызывается из CommandBus в потоке.
        /// </summary>
        void Subscribe();

        /// <summary>
        /// Выполнить отписку
        /// Вызывается из CommandBus в потоке.
        /// </summary>
        void Unsubscribe();

        /// <summary>
        /// Обработать входящий пакет.
        /// Вызывается из IConnectionMarshaller или из CommandBus в потоке.
        /// </summary>
        SubscriptionOperationResult ProcessIncomingPackage(MessagePackage package);

        /// <summary>
        /// Сбросить подписку.
        /// Вызывается из IConnectionMarshaller или из CommandBus в потоке.
        /// </summary>
        /// <remarks>
        /// Используется в операциях подписки
        /// </remarks>
        void Drop(SubscriptionDropReason reason, APIException exception = null);
    }
}
