/*
 * Keeps a list of handlers for each event type and calls them in registration order on Publish.
 * Publishing a type that has no handlers does nothing, and any number of handlers may share a
 * type.
 */
using System;
using System.Collections.Generic;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Core.Messaging.EventBus
{
    internal class EventBus : IEventBus
    {
        private readonly Dictionary<Type, List<Action<IEvent>>> _handlers;

        public EventBus()
        {
            _handlers = new Dictionary<Type, List<Action<IEvent>>>();
        }

        public void RegisterHandler<T>(Action<T> handler) where T : IEvent
        {
            Ensure.NotNull(handler, nameof(handler));

            var messageType = typeof(T);
            if (!_handlers.TryGetValue(messageType, out var handlers))
            {
                handlers = new List<Action<IEvent>>();
                _handlers[messageType] = handlers;
            }

            handlers.Add(msg => handler((T)msg));
        }

        public void Publish<T>(T @event) where T : IEvent
        {
            // Lookup uses the event's runtime type, so a handler registered for a base type or
            // interface is not called for a derived event.
            if (_handlers.TryGetValue(@event.GetType(), out var handlers))
            {
                foreach (var handleEvent in handlers)
                {
                    handleEvent(@event);   
                }
            }
        }
    }
}
