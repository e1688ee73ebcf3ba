/*
 * Adds typed register and resolve pairs over IFormatterResolver for four kinds of message:
 * outgoing requests, events, incoming messages and outgoing messages. Each pair keys the resolver
 * by its message type argument, and each resolve casts the stored object back to the interface its
 * register call accepted. If a type was stored through a different pair, or directly through
 * RegisterFormatter, the cast throws InvalidCastException unless that formatter also implements
 * the requested interface. An unregistered type yields null, since casting null succeeds.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.API.Core.IncomingMessages;
using Belretor.RENTEVAN.API.Core.OutgoingMessages;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Core.Formatters
{
    public static class FormatterResolverExtensions
    {
        public static void RegisterFormatterFor<TRequest, TResponse>(this IFormatterResolver resolver, IOutgoingRequestFormatter<TRequest, TResponse> formatter) where TRequest : IOutgoingRequest<TResponse>
        {
            resolver.RegisterFormatter(typeof(TRequest), formatter);
        }

        public static IOutgoingRequestFormatter<TRequest, TResponse> ResolveForOutgoingRequest<TRequest, TResponse>(
            this IFormatterResolver resolver) where TRequest : IOutgoingRequest<TResponse>
        {
            // The key is TRequest alone, and TResponse only shapes the returned interface. So one
            // request type cannot have separate formatters for two response types; the second
            // registration throws as a duplicate.
            return (IOutgoingRequestFormatter<TRequest, TResponse>)resolver.ResolverFormatter(typeof(TRequest));
        }

        public static void RegisterFormatterFor<TEvent>(this IFormatterResolver resolver, ISubscriptionFormatter<TEvent> formatter) where TEvent : IEvent
        {
            resolver.RegisterFormatter(typeof(TEvent), formatter);
        }

        public static ISubscriptionFormatter<TEvent> ResolveForEvent<TEvent>(this IFormatterResolver resolver) where TEvent : IEvent
        {
            return (ISubscriptionFormatter<TEvent>)resolver.ResolverFormatter(typeof(TEvent));
        }

        public static void RegisterFormatterFor<TMessage>(this IFormatterResolver resolver, IIncomingMessageFormatter<TMessage> formatter) where TMessage : IIncomingMessage
        {
            resolver.RegisterFormatter(typeof(TMessage), formatter);
        }

        public static IIncomingMessageFormatter<TMessage> ResolveForIncomingMessage<TMessage>(this IFormatterResolver resolver) where TMessage : IIncomingMessage
        {
            return (IIncomingMessageFormatter<TMessage>)resolver.ResolverFormatter(typeof(TMessage));
        }

        public static void RegisterFormatterFor<T>(this IFormatterResolver resolver, IOutgoingMessageFormatter<T> formatter) where T : IOutgoingMessage
        {
            resolver.RegisterFormatter(typeof(T), formatter);
        }

        public static IOutgoingMessageFormatter<TMessage> ResolveForOutgoingMessage<TMessage>(this IFormatterResolver resolver) where TMessage : IOutgoingMessage
        {
            return (IOutgoingMessageFormatter<TMessage>)resolver.ResolverFormatter(typeof(TMessage));
        }
    }
}
