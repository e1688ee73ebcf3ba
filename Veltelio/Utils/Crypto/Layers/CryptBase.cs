/*
 * Base of the layer chain: decrypted data moves up through Above, encrypted data moves down
 * through Below, and StopAsync runs during shutdown.
 */
using System.Threading.Tasks;

namespace Veltelio.Utils.Crypto.Layers
{
	public abstract class CryptBase
	{
		public delegate Task DataHandler(byte[] buffer, int offset, int count);

		public CryptBase? Below { get; set; }
		public CryptBase? Above { get; set; }

		public abstract Task DecryptAsync(byte[] buffer, int offset, int count);
		public abstract Task EncryptAsync(byte[] buffer, int offset, int count);
		public abstract Task StopAsync();
	}
}
