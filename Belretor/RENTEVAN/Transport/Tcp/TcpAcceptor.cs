/*
 * Listens on one endpoint and wraps each accepted client in a TcpConnection, which it hands to the
 * callback given to Start. When TLS is on, it first runs a server TLS 1.2 handshake with a
 * three-second limit. Accepts are chained: every completion of OnAcceptingEnd issues the next
 * BeginAcceptTcpClient, so at most one accept is pending at a time. Start must run before Stop,
 * because Stop uses the listener that Start creates. An error on one client is logged, and the
 * loop goes on accepting.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using System.Threading.Tasks;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Common.Validation;
using Belretor.RENTEVAN.Transport.Common;

namespace Belretor.RENTEVAN.Transport.Tcp
{
    public class TcpAcceptor : ITcpAcceptor
    {
        /// <summary>
        /// Passed to Task.WaitAny, so 3000 means the handshake gets three seconds.
        /// </summary>
        private const int AuthenticateAsServerTimeout = 3000;

        private readonly IPEndPoint _listenEndpoint;
        private readonly TcpSettings _settings;
        private readonly TlsServerSettings _tlsSettings;
        private readonly X509Certificate2 _certificate;

        private TcpListener _tcpListener;
        private readonly ILogger _logger;
        private Action<ITransportConnection> _onConnectionAccepted;

        public TcpAcceptor(
            IPEndPoint listenEndpoint,
            TcpSettings settings,
            TlsServerSettings tlsSettings, 
            ILogger logger)
        {
            Ensure.NotNull(listenEndpoint, nameof(listenEndpoint));
            Ensure.NotNull(settings, nameof(settings));
            Ensure.NotNull(tlsSettings, nameof(tlsSettings));
            Ensure.NotNull(logger, nameof(logger));

            _listenEndpoint = listenEndpoint;
            _settings = settings;
            _tlsSettings = tlsSettings;
            // Taken once here; it may be null when TLS is off, since it is only read on the TLS
            // path.
            _certificate = tlsSettings.ServerCertificate;
            _logger = logger;
        }

        public void Start(Action<ITransportConnection> onConnectionAccepted)
        {
            _tcpListener = new TcpListener(_listenEndpoint);
            _tcpListener.Start();
            // Set before the first accept is issued, so OnAcceptingEnd never runs without a
            // callback.
            _onConnectionAccepted = onConnectionAccepted;
            AcceptConnection();
        }

        public void Stop()
        {
            _tcpListener.Stop();
        }

        private void AcceptConnection()
        {
            try
            {
                // OnAcceptingEnd runs on a pool thread when a client arrives. After Stop, this
                // call throws, and the catch logs it, which ends the loop.
                _tcpListener.BeginAcceptTcpClient(OnAcceptingEnd, null);
            }
            catch (Exception e)
            {
                _logger.Warning(e);
            }
            
        }

        private void OnAcceptingEnd(IAsyncResult ar)
        {
            try
            {
                var tcpClient = _tcpListener.EndAcceptTcpClient(ar);
                Stream stream;
                if (_tlsSettings.UseTlsConnection)
                {
                    if (_tlsSettings.CertificateValidationCallback != null)
                    {
                        // With a callback, it decides whether the client's certificate is
                        // accepted. Passing false means disposing the SslStream also closes the
                        // client's network stream.
                        stream = new SslStream(
                            tcpClient.GetStream(),
                            false,
                            _tlsSettings.CertificateValidationCallback);
                    }
                    else
                    {
                        stream = new SslStream(
                            tcpClient.GetStream(),
                            false);
                    }
                    // The arguments require a client certificate, allow only TLS 1.2 and skip
                    // revocation checks. The wait below runs on the accept thread, so the next
                    // accept is issued only after this handshake ends or times out.
                    var authenticateTask = (stream as SslStream).AuthenticateAsServerAsync(
                        _certificate,
                        true,
                        SslProtocols.Tls12,
                        false);
                    // WaitAny returns -1 on timeout. The status check also rejects a handshake
                    // that faulted or was cancelled.
                    if (Task.WaitAny(new Task[] { authenticateTask }, AuthenticateAsServerTimeout) == -1
                        || authenticateTask.Status != TaskStatus.RanToCompletion)
                    {
                        // Disposing the stream also closes the client's socket, so a timed-out
                        // or failed handshake drops the client.
                        stream.Dispose();
                        // Caught by the general handler below and logged as a warning.
                        throw new ApplicationException("Server TLS authentication failed");
                    }
                }
                else
                {
                    stream = tcpClient.GetStream();
                }

                // A fresh Guid identifies the connection, and the listen endpoint becomes its
                // LocalEndPoint.
                var connection = new TcpConnection(Guid.NewGuid(), _listenEndpoint, _settings, stream);
                // If the callback throws, the general catch below logs the exception.
                _onConnectionAccepted(connection);
            }
            catch (SocketException e)
            {
                // SocketError.Interrupted is received while we stop a listening socket
                if (e.SocketErrorCode != SocketError.Interrupted)
                {
                    _logger.Warning(e);
                }
            }
            catch (Exception e)
            {
                _logger.Warning(e);
            }

            // Runs after success and after every handled failure, which keeps the accept chain
            // alive.
            AcceptConnection();
        }
    }
}
