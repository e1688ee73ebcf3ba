/*
 * Wraps one connection as a message transport: the constructor starts connecting through a
 * supplied callback, and the connection's success, failure, received bytes and closure become the
 * onOpened, onClosed, onMessage and onError callbacks. Received byte segments are parsed into
 * MessagePackage objects before being passed on. The _isClosed flag, written with Interlocked,
 * gates Send and Close and starts out closed until the connection is established.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Protocol.Core;
using Belretor.RENTEVAN.Protocol.Core.Protocol;
using Belretor.RENTEVAN.Transport.Common;

namespace Belretor.RENTEVAN.API.Core.Transport
{
  internal class Transport : ITransport, IDisposable
  {
    private readonly Action _onOpened;
    private readonly Action<MessagePackage> _onMessage;
    private readonly Action<API.Common.Exceptions.APIException> _onError;
    private readonly Action<System.Net.Sockets.SocketError, System.Exception> _onClosed;

    private ITransportConnection _connection;
    public Guid Id { get; }
    public IPEndPoint RemoteEndPoint { get; }
    public IPEndPoint LocalEndPoint { get { return _connection?.LocalEndPoint; } }

    /// <summary>
    /// 1 means closed; it stays 1 until OnConnected, so sends made before the connection opens are
    /// discarded.
    /// </summary>
    private int _isClosed = 1;
    public bool IsClosed { get { return _isClosed == 1; } }

    public Transport(
      Guid id,
      IPEndPoint remoteEndPoint,
      Action<Guid, IPEndPoint, Action<ITransportConnection>, Action<SocketError, System.Exception>> openConnection,
      Action onOpened,
      Action<MessagePackage> onMessage,
      Action<API.Common.Exceptions.APIException> onError,
      Action<System.Net.Sockets.SocketError, System.Exception> onClosed)
    {
      Id = id;
      RemoteEndPoint = remoteEndPoint;

      _onOpened = onOpened;
      _onMessage = onMessage;
      _onError = onError;
      _onClosed = onClosed;

      // Connecting begins during construction, with OnConnected and OnConnectFailed as the outcome
      // callbacks.
      openConnection(Id, RemoteEndPoint, OnConnected, OnConnectFailed);
    }

    public void Start() { }

    public void Send(ArraySegment<byte> message)
    {
      // Messages sent while closed are discarded without any error.
      if (IsClosed)
      {
        return;
      }

      _connection.Send(message);
    }

    public void Close()
    {
      // Close disposes only an open connection, whereas Dispose disposes whatever connection is
      // set.
      if (!IsClosed)
      {
        _connection?.Dispose();
      }
    }

    public void Dispose()
    {
      _connection?.Dispose();
    }

    private void OnConnected(ITransportConnection connection)
    {
      // The connection is stored before the flag is cleared, so a Send that sees the flag cleared
      // finds the connection already set.
      Interlocked.Exchange(ref _connection, connection);
      Interlocked.Exchange(ref _isClosed, 0);

      // The closure and receive handlers are attached before onOpened runs.
      _connection.ConnectionClosed += ConnectionClosed;
      _connection.RegisterReceiveCallback(MessageReceived);

      _onOpened.Invoke();
    }

    private void OnConnectFailed(SocketError error, System.Exception ex)
    {
      // A failed connect is reported through onClosed, not onError, and the transport stays
      // closed.
      _onClosed.Invoke(error, ex);
    }

    private void MessageReceived(ITransportConnection connection, ArraySegment<byte> message)
    {
      MessagePackage pkg;
      try
      {
        // A segment that cannot be parsed is reported to onError and skipped; nothing here closes
        // the connection.
        pkg = MessagePackage.FromArraySegment(message);
      }
      catch (System.Exception ex)
      {
        _onError(new APIException("Failed to create MessagePackage from byte[].", ex));
        return;
      }

      _onMessage(pkg);
    }

    private void ConnectionClosed(ITransportConnection connection, SocketError socketError, System.Exception ex)
    {
      // The flag is set and the handler detached before onClosed runs, so Send is already refusing
      // messages when the owner is notified.
      Interlocked.Exchange(ref _isClosed, 1);
      connection.ConnectionClosed -= ConnectionClosed;

      _onClosed(socketError, ex);
    }
  }
}
