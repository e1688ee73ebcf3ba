/*
 * Opens a TCP connection with read and write timeouts, adds one TLS client layer that accepts only
 * certificates with no policy errors, and passes decrypted data to the supplied delegate.
 */
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd.Tasks;
using Veltelio.Utils.Crypto.Layers;

namespace Veltelio.Utils.Crypto
{
	public class SimpleSslContext : EncryptedTcpContext
	{
		public delegate Task DataHandler(byte[] buffer, int offset, int count);

		private readonly DataHandler _onReceiveDataAsync;

		public SimpleSslContext(string host, int port, DataHandler onReceiveDataAsync) : base(new TcpClient(host, port),
			true)
		{
			_onReceiveDataAsync = onReceiveDataAsync;

			var tls = new TlsCryptClient(host, (sender, certificate, chain, errors) => errors == SslPolicyErrors.None);
			AddEncryptionLayer(tls);
			// The layer is added and reading starts before Init, so the server's handshake replies
			// already reach the TLS layer; the handshake itself runs in the background.
			BeginAsyncRead();

			AsyncHelper.RunBackgroundTaskPreserveScope(async () => await tls.Init());
		}

		protected override Task OnReceiveDataAsync(byte[] buffer, int offset, int count) =>
			_onReceiveDataAsync(buffer, offset, count);
	}
}
