/*
 * An RC4 layer that transforms bytes in both directions and forwards them to its neighbours.
 */
using System.Threading.Tasks;
using Veltelio.Utils.Crypto.Layers;

namespace Veltelio.Utils.Crypto.Layers
{
	public class Rc4Crypt : CryptBase
	{
		private readonly Crypt.RC4.StateContainer _state;

		public Rc4Crypt(byte[] handshake, string passphrase)
		{
			_state = new Crypt.RC4.StateContainer(handshake, passphrase);
		}

		public override Task DecryptAsync(byte[] buffer, int offset, int count)
		{
			// Incoming and outgoing bytes use separate states, RxState and TxState, so each
			// direction advances its own state.
			var result = Crypt.RC4.Run(_state.RxState, buffer, offset, count);

			// The output of Run is passed on whole, starting at index 0.
			return Above.DecryptAsync(result, 0, result.Length);
		}

		public override Task EncryptAsync(byte[] buffer, int offset, int count)
		{
			var result = Crypt.RC4.Run(_state.TxState, buffer, offset, count);

			return Below.EncryptAsync(result, 0, result.Length);
		}

		public override Task StopAsync() => Task.CompletedTask;
	}
}
