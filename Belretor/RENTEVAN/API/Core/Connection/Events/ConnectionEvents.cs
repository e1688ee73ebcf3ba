/*
 * Events published on the event bus when the connection's lifecycle changes. The closed and
 * disconnected events carry the CloseResult, while ConnectionReconnecting carries nothing;
 * ReconnectHandler publishes it when an attempt starts.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Messaging.EventBus;

namespace Belretor.RENTEVAN.API.Core.Connection.Events
{
    internal class ConnectionClosed : IEvent
    {
        public CloseResult Result { get; }

        public ConnectionClosed(CloseResult result)
        {
            Result = result;
        }
    }
    
    internal class ConnectionDisconnected : IEvent
    {
        public CloseResult Result { get; }

        public ConnectionDisconnected(CloseResult result)
        {
            Result = result;
        }
    }

    internal class ConnectionReconnecting : IEvent
    {
        
    }
}
