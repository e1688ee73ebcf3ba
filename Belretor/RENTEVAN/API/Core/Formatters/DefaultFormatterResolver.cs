/*
 * Keeps a one-to-one map from a message type to its formatter. Registration refuses a null type, a
 * null formatter, or a type that is already present. Lookup returns null rather than throwing when
 * nothing was registered for the type.
 */
using System;
using System.Collections.Generic;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.API.Core.IncomingMessages;
using Belretor.RENTEVAN.API.Core.OutgoingMessages;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Core.Formatters
{
    public class DefaultFormatterResolver : IFormatterResolver
    {
        /// <summary>
        /// Keyed by exact Type equality, so a formatter registered for a base type is not found
        /// when a derived type is resolved.
        /// </summary>
        private readonly Dictionary<Type, IFormatter> _formatters = new Dictionary<Type, IFormatter>();

        public void RegisterFormatter(Type messageType, IFormatter formatter)
        {
            Ensure.NotNull(messageType, nameof(messageType));
            Ensure.NotNull(formatter, nameof(formatter));

            // A duplicate fails rather than replaces, so the first formatter registered for a type
            // stays in effect.
            if (_formatters.ContainsKey(messageType))
                throw new InvalidOperationException($"Formatter for type {messageType.Name} is already registered.");

            _formatters.Add(messageType, formatter);
        }

        public IFormatter ResolverFormatter(Type messageType)
        {
            Ensure.NotNull(messageType, nameof(messageType));

            if (_formatters.TryGetValue(messageType, out var formatter))
            {
                return formatter;
            }

            return null;
        }
    }
}
