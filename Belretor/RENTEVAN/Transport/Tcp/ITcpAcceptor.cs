/*
 * A listener that hands each accepted connection to a callback until stopped.
 */
using System;
using Belretor.RENTEVAN.Transport.Common;

namespace Belretor.RENTEVAN.Transport.Tcp
{
    public interface ITcpAcceptor
    {
        void Start(Action<ITransportConnection> onConnectionAccepted);
        void Stop();
    }
}
