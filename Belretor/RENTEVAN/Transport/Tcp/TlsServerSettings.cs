/*
 * Holds server TLS options for TcpAcceptor that cannot change after construction: the TLS switch,
 * the certificate shown to clients and an optional callback for checking client certificates.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.Transport.Tcp
{
    public class TlsServerSettings
    {
        public TlsServerSettings(
            bool useTlsConnection,
            X509Certificate2 serverCertificate,
            RemoteCertificateValidationCallback certificateValidationCallback)
        {

            // A certificate is required only when TLS is on. The callback stays optional because
            // TcpAcceptor uses SslStream's own validation when it is null.
            if (useTlsConnection)
                Ensure.NotNull(serverCertificate, nameof(serverCertificate));

            UseTlsConnection = useTlsConnection;
            ServerCertificate = serverCertificate;
            CertificateValidationCallback = certificateValidationCallback;
        }

        public bool UseTlsConnection { get; }
        public X509Certificate2 ServerCertificate { get; }
        public RemoteCertificateValidationCallback CertificateValidationCallback { get; }
    }
}
