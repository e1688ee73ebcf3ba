/*
 * Opens outbound TCP connections synchronously on the caller's thread. It connects and, when TLS
 * is on, runs a TLS 1.2 client handshake using the configured server host name. It then wraps the
 * stream in a TcpConnection and passes it to onConnected. On failure it closes the socket and
 * calls onConnectionFailed: authentication errors are reported as AccessDenied and all others as
 * SocketError. The certificate collection and validation callback are built once in the
 * constructor and shared by every call.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using Belretor.RENTEVAN.Transport.Common;

namespace Belretor.RENTEVAN.Transport.Tcp
{
    public class TcpConnector : ITcpConnector
    {
        private readonly TcpSettings _tcpSettings;
        private readonly TlsClientSettings _tlsSettings;

        /// <summary>
        /// Holds the configured client certificate, or nothing when none is set.
        /// </summary>
        private readonly X509CertificateCollection _clientCertificates;
        private readonly RemoteCertificateValidationCallback _validateServerCertificateCallback;

        public TcpConnector(TcpSettings tcpSettings, TlsClientSettings tlsSettings)
        {
            _tcpSettings = tcpSettings;
            _tlsSettings = tlsSettings;

            _clientCertificates = new X509CertificateCollection();

            if (_tlsSettings.ClientCertificate != null)
            {
                _clientCertificates.Add(_tlsSettings.ClientCertificate);
            }

            _validateServerCertificateCallback = tlsSettings.ServerCertificateValidationCallback;
        }

        public void ConnectTo(Guid connectionId, IPEndPoint endPoint, ConnectionSecurityType securityType, Action<ITransportConnection> onConnected, Action<SocketError, Exception> onConnectionFailed)
        {
            TcpClient tcpClient = null;
            try
            {
                tcpClient = new TcpClient();
                // Blocks until the TCP connect succeeds or throws.
                tcpClient.Connect(endPoint);

                Stream stream;
                if (_tlsSettings.UseTlsConnection)
                {
                    var secureStream = new SslStream(
                        tcpClient.GetStream(),
                        false,
                        _validateServerCertificateCallback,
                        SelectUserCertificate);
                    // Only TLS 1.2 is offered, and no revocation check is made. A rejected server
                    // certificate raises AuthenticationException, which is reported as
                    // AccessDenied.
                    secureStream.AuthenticateAsClient(
                        _tlsSettings.ServerHostName,
                        _clientCertificates,
                        SslProtocols.Tls12,
                        false);
                    stream = secureStream;
                }
                else
                {
                    stream = tcpClient.GetStream();
                }

                var connection = new TcpConnection(connectionId, endPoint, _tcpSettings, stream);
                // The socket now belongs to the connection, so the catch blocks below no longer
                // close it.
                tcpClient = null;
                onConnected(connection);
            }
            catch (AuthenticationException e)
            {
                tcpClient?.Close();
                onConnectionFailed(SocketError.AccessDenied, e);
            }
            catch(Exception e)
            {
                tcpClient?.Close();
                onConnectionFailed(SocketError.SocketError, e);
            }
        }

        private X509Certificate SelectUserCertificate(object sender, string targetHost,
            X509CertificateCollection localCertificates, X509Certificate remoteCertificate,
            string[] acceptableIssuers)
        {
            // Returns the configured client certificate when there is one. Returning null sends no
            // client certificate.
            if (localCertificates.Count <= 0) return null;
            return localCertificates[0];
        }
        
    }
}
