/*
 * Payload-free event; each one triggers the state handlers' timeout and retry checks.
 */
using Belretor.RENTEVAN.API.Core.Messaging.EventBus;

namespace Belretor.RENTEVAN.API.Core.Connection.Events
{
    internal class TimerTick : IEvent
    {
    }
}
