/*
 * TlsCryptServer and TlsCryptClient differ only in which TLS engine they build. TlsCryptBase feeds
 * peer bytes into the engine through DataFromPeer and application bytes through DataToPeer. The
 * engine emits its results through the handlers wired up in Init.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Veltelio.Utils.Crypto.Layers;

// ReSharper disable InconsistentNaming

namespace Veltelio.Utils.Crypto.Layers
{
	public class TlsCryptServer : TlsCryptBase
	{
		public TlsCryptServer(X509Certificate2 cert) : base(new Crypt.TlsServer(cert))
		{
		}
	}

	public class TlsCryptClient : TlsCryptBase
	{
		public TlsCryptClient(string targetHost, RemoteCertificateValidationCallback? callback) :
			base(new Crypt.TlsClient(targetHost, callback))
		{
		}
	}

	public abstract class TlsCryptBase : CryptBase
	{
		protected TlsCryptBase(Crypt.TlsBase tls)
		{
			Tls = tls;
		}

		protected readonly Crypt.TlsBase Tls;

		public byte[] GoAhead { set => Tls.GoAhead = value; }

		public override Task DecryptAsync(byte[] buffer, int offset, int count)
		{
			Tls.DataFromPeer(buffer, offset, count);

			return Task.CompletedTask;
		}

		public override Task EncryptAsync(byte[] buffer, int offset, int count)
		{
			Tls.DataToPeer(buffer, offset, count);

			return Task.CompletedTask;
		}

		/// <summary>
		/// Must run after the layer has been linked into a context, because it captures the current
		/// Above.DecryptAsync and Below.EncryptAsync as handlers; later relinking does not change
		/// them.
		/// </summary>
		public async Task<bool> Init()
		{
			Tls.InputDataHandler = Above.DecryptAsync;
			Tls.OutputDataHandler = Below.EncryptAsync;

			return await Tls.StartAsync();
		}

		public override async Task StopAsync()
		{
			await Veltelio.Utils.CommonStd.Tasks.NoExceptions.Run(async () => await Tls.StopAsync());
		}
	}
}
