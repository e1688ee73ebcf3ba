/*
 * Maps each command type to exactly one handler. Registering a second handler for a type throws,
 * and sending a command whose type has no handler throws rather than being ignored.
 */
using System;
using System.Collections.Generic;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Core.Messaging.CommandBus
{
    internal class CommandBus : ICommandBus
    {
        private readonly Dictionary<Type, Action<ICommand>> _handlers;

        public CommandBus()
        {
            _handlers = new Dictionary<Type, Action<ICommand>>();
        }

        public void RegisterHandler<T>(Action<T> handler) where T : ICommand
        {
            if (_handlers.ContainsKey(typeof(T)))
                throw new InvalidOperationException($"Handler for command type '{typeof(T).Name}' is already registered.");

            // The stored wrapper casts back to T, so the typed handler is only ever given commands
            // of its own type.
            _handlers[typeof(T)] = cmd => handler((T)cmd);
        }

        public void Send<T>(T command) where T : ICommand
        {
            // Lookup uses the compile-time T, not the command's runtime type.
            if (_handlers.TryGetValue(typeof(T), out var handler))
            {
                handler(command);
                return;
            }

            throw new InvalidOperationException($"Handler for command type '{typeof(T).Name}' is not registered.");
        }
    }
}
