/*
 * Collects TCP transport tuning values and TLS settings through chained setters, each returning
 * the same builder. No setter validates its value; Build checks the pool and buffer sizes against
 * the connection count, throws InvalidOperationException on a mismatch, and otherwise copies
 * everything into a TcpSettings object passed to a new TcpTransportFactory. Because of this,
 * setters can be called in any order.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Belretor.RENTEVAN.Transport.Tcp;

namespace Belretor.RENTEVAN.API.Core.Transport
{
  internal class TcpTransportFactoryBuilder
  {
    /// <summary>
    /// The defaults pass every Build check: 20 send/receive objects equal 10 connections times 2,
    /// the max of 40 is at least 20, and 20 buffers do not exceed 20.
    /// </summary>
    private int _maxConnections = 10;
    private int _connectPoolSize = 2;
    private int _sendReceivePoolSize = 20;
    private int _maxSendReceivePoolSize = 40;
    private int _buffersCount = 20;
    private int _bufferSize = 524288; //512KB

    private TlsClientSettings _tlsSettings;

    public TcpTransportFactoryBuilder WithMaxConnections(int connections)
    {
      // Raising this alone can make Build fail; for example, 15 connections need
      // SendReceivePoolSize of at least 30.
      _maxConnections = connections;
      return this;
    }

    public TcpTransportFactoryBuilder WithConnectPoolSize(int size)
    {
      _connectPoolSize = size;
      return this;
    }

    public TcpTransportFactoryBuilder WithSendReceivePoolSize(int size)
    {
      _sendReceivePoolSize = size;
      return this;
    }

    public TcpTransportFactoryBuilder WithMaxSendReceivePoolSize(int size)
    {
      _maxSendReceivePoolSize = size;
      return this;
    }

    public TcpTransportFactoryBuilder WithBuffersCount(int count)
    {
      _buffersCount = count;
      return this;
    }

    public TcpTransportFactoryBuilder WithBufferSize(int size)
    {
      _bufferSize = size;
      return this;
    }

    public TcpTransportFactoryBuilder WithTlsSettings(
      bool useTls,
      string serverHostName,
      X509Certificate2 clientCertificate,
      RemoteCertificateValidationCallback validationCallback)
    {
      // Each call replaces the earlier TLS settings, and passing useTls false still stores a
      // settings object instead of leaving it null.
      _tlsSettings = new TlsClientSettings(useTls, serverHostName, clientCertificate, validationCallback);
      return this;
    }

    public TcpTransportFactory Build()
    {
      // Pool sizes are checked against two per connection: with the default 10 connections,
      // at least 20 send/receive pooled objects and up to 20 buffers are accepted.
      if (_sendReceivePoolSize < _maxConnections * 2)
      {
        throw new InvalidOperationException("SendReceivePoolSize should be at least as big as MaxConnections * 2");
      }

      // Raising SendReceivePoolSize to 50 also requires MaxSendReceivePoolSize of at least 50, or
      // this check throws.
      if (_maxSendReceivePoolSize < _sendReceivePoolSize)
      {
        throw new InvalidOperationException("MaxSendReceivePoolSize should be larger or equal to SendReceivePoolSize");
      }

      // Only an excess is rejected; fewer buffers than MaxConnections * 2 pass, despite the
      // message text.
      if (_maxConnections * 2 < _buffersCount)
      {
        throw new InvalidOperationException("BuffersCount should be equal to MaxConnections * 2");
      }

      var settings = new TcpSettings
      {
        MaxConnections = _maxConnections,
        ConnectPoolSize = _connectPoolSize,
        SendReceivePoolSize = _sendReceivePoolSize,
        SendReceivePoolMaxSize = _maxSendReceivePoolSize
      };
      settings.BuffersCount = _buffersCount;
      settings.BufferSize = _bufferSize;

      // If WithTlsSettings was never called, null TLS settings reach the connector, not NoTls.
      return new TcpTransportFactory(settings, _tlsSettings);
    }
  }
}
