/*
 * Command asking for the subscription with the given Id to be dropped, carrying the reason and,
 * optionally, the exception behind it.
 */
using System;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Common.Subscriptions;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;

namespace Belretor.RENTEVAN.API.Core.Connection.Commands
{
    internal class DropSubscription : ICommand
    {
        public Guid Id { get; }
        public SubscriptionDropReason Reason { get; }
        /// <summary>
        /// Null when the drop has no error to report, because the constructor defaults it.
        /// </summary>
        public APIException Exception { get; }

        public DropSubscription(Guid id, SubscriptionDropReason reason, APIException exception = null)
        {
            Id = id;
            Reason = reason;
            Exception = exception;
        }
    }
}
