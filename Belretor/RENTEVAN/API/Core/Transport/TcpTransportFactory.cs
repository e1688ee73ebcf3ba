/*
 * Builds Transport objects for TCP, each given a connect callback that goes through one
 * TcpConnector shared by the factory and built from its TCP and TLS settings.
 */
using System;
using System.Net;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Protocol.Core.Protocol;
using Belretor.RENTEVAN.Transport.Common;
using Belretor.RENTEVAN.Transport.Tcp;

namespace Belretor.RENTEVAN.API.Core.Transport
{
  internal class TcpTransportFactory : ITransportFactory
  {
    private readonly ITcpConnector _connector;

    /// <summary>
    /// Without TLS settings the factory passes TlsClientSettings.NoTls to the connector.
    /// </summary>
    public TcpTransportFactory(TcpSettings settings)
      : this(settings, TlsClientSettings.NoTls)
    {
    }

    public TcpTransportFactory(
      TcpSettings tcpSettings,
      TlsClientSettings tlsSettings)
    {
      _connector = new TcpConnector(tcpSettings, tlsSettings);
    }

    public ITransport Create(
      Guid id,
      IPEndPoint endPoint,
      Action onOpened,
      Action<MessagePackage> onMessage,
      Action<API.Common.Exceptions.APIException> onError,
      Action<System.Net.Sockets.SocketError, System.Exception> onClosed)
    {
      // Connecting starts inside Create, because the Transport constructor calls CreateConnection.
      return new Transport(id, endPoint, CreateConnection, onOpened, onMessage, onError, onClosed);
    }

    private void CreateConnection(
      Guid id,
      IPEndPoint endPoint,
      Action<ITransportConnection> onConnected,
      Action<System.Net.Sockets.SocketError, System.Exception> onConnectFailed)
    {
      // The security type passed here is Encrypted for every connection; the TLS settings stay
      // inside the connector.
      _connector.ConnectTo(id, endPoint, ConnectionSecurityType.Encrypted, onConnected, onConnectFailed);
    }
  }
}
