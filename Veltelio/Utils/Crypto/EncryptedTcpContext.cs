/*
 * Wraps a TCP connection so its traffic passes through a stack of CryptBase layers. Send queues
 * outgoing bytes in _outputData. The _outputDataWriter task then runs WriteFunc, which gives them
 * to the newest layer; each layer encrypts and passes them Below until NullCrypt writes them to
 * the socket stream. AsyncReadTask reads incoming bytes and passes them to NullCrypt, which sends
 * them up through each layer's Above link and back to NullCrypt; NullCrypt then hands the
 * plaintext to the subclass's OnReceiveDataAsync. Stop ends both directions and raises
 * ContextClosed, and the constructor raises the static ContextOpened when setup succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd;
using Veltelio.Utils.CommonStd.Classes;
using Veltelio.Utils.CommonStd.Logging;
using Veltelio.Utils.CommonStd.Tasks;
using Veltelio.Utils.CommonStd.Threading;
using Veltelio.Utils.Crypto.Layers;

// ReSharper disable ArrangeTypeModifiers
// ReSharper disable ArrangeTypeMemberModifiers

namespace Veltelio.Utils.Crypto
{
	public abstract class EncryptedTcpContext : IDisposable
	{
		// ReSharper disable once InconsistentNaming
		private readonly BufferedNetworkStream _stream;

		/// <summary>
		/// Local port of the socket; it stays 0 when the local endpoint is not an IPEndPoint.
		/// </summary>
		public readonly int Port;

		public const int TcpWriteTimeout = 30000;
		public const int TcpReadTimeout = 30000;

		// ReSharper disable once InconsistentNaming
		// ReSharper disable once RedundantNameQualifier
		private readonly DoubleAsyncTask<System.WeakReference<EncryptedTcpContext>> _outputDataWriter;

		/// <summary>
		/// NullCrypt is both the bottom of the encrypt chain and the top of the decrypt chain, and
		/// it always sits at _cryptLayers[0].
		/// </summary>
		private readonly NullCrypt _nullCrypt;

		private readonly List<CryptBase> _cryptLayers;

		public delegate void ContextOpenedHandler(EncryptedTcpContext context);

		public static event ContextOpenedHandler ContextOpened;

		public delegate void ContextClosedHandler(EncryptedTcpContext context);

		public static event ContextClosedHandler ContextClosed;

		protected readonly WeakReference<TcpClient> Client;

		protected abstract Task OnReceiveDataAsync(byte[] buffer, int offset, int count);

		public bool IsEncrypted { get; private set; }

		// ReSharper disable once InconsistentNaming
		private static readonly ObjectPool<byte[]> BufferPool = new ObjectPool<byte[]>(() => new byte[2048]);

		/// <summary>
		/// Holds its context weakly; once the context has been collected, delivered data and writes
		/// are dropped.
		/// </summary>
		public class NullCrypt : CryptBase
		{
			public NullCrypt(EncryptedTcpContext context)
			{
				_context = new WeakReference<EncryptedTcpContext>(context);
			}

			private readonly WeakReference<EncryptedTcpContext> _context;

			public override Task DecryptAsync(byte[] buffer, int offset, int count) =>
				_context.TargetOrNull()?.OnReceiveDataAsync(buffer, offset, count) ?? Task.CompletedTask;

			/// <summary>
			/// Entry point for raw socket bytes. Once a layer has been added, Above is the oldest
			/// layer; with no layers the bytes go straight to OnReceiveDataAsync.
			/// </summary>
			public async Task DecryptFromStreamAsync(byte[] buffer, int offset, int count)
			{
				if (Above != null)
				{
					await Above.DecryptAsync(buffer, offset, count);
					return;
				}

				await DecryptAsync(buffer, offset, count);
			}

			public override Task EncryptAsync(byte[] buffer, int offset, int count)
			{
				_context.TargetOrNull()?._stream.Write(buffer, offset, count);

				return Task.CompletedTask;
			}


			public override Task StopAsync() => Task.CompletedTask;
		}

		protected EncryptedTcpContext(TcpClient client, bool resilient = false)
		{
			Client = new WeakReference<TcpClient>(client);
			_stream = new BufferedNetworkStream(client);

			// The WriteError handler captures only a weak reference, so this subscription does not
			// keep the context reachable through the stream.
			var weakThis = new WeakReference<EncryptedTcpContext>(this);

			_stream.WriteError += () =>
			{
				if (!weakThis.TryGetTarget(out var strongThis)) return;

				strongThis.Stop(true);
			};

			_nullCrypt = new NullCrypt(this);
			_cryptLayers = new List<CryptBase>(2) {_nullCrypt};

			_outputDataWriter = new DoubleAsyncTask<WeakReference<EncryptedTcpContext>>(
				WriteFunc,
				new WeakReference<EncryptedTcpContext>(this)
			);

			// ReSharper disable once SuspiciousTypeConversion.Global
			if (client.Client?.LocalEndPoint is System.Net.IPEndPoint ep) Port = ep.Port;

			// If the timeouts cannot be set, the context stops and returns before ContextOpened,
			// so listeners may see ContextClosed without a matching ContextOpened.
			try
			{
				if (resilient)
				{
					client.SendTimeout = TcpWriteTimeout;
					client.GetStream().WriteTimeout = TcpWriteTimeout;
					client.GetStream().ReadTimeout = TcpReadTimeout;
				}
			}
			catch
			{
				Stop(true);
				return;
			}

			ContextOpened?.Invoke(this);
		}

		public void BeginAsyncRead()
		{
			// Only a call whose _asyncReading.Set() succeeds starts the read loop, which this
			// method shares with AsyncReadAwaitable.
			if (!_asyncReading.Set()) return;

			if (!IsConnected)
			{
				Stop(true);
				return;
			}

			Task.Run(() => AsyncReadTask(this));
		}

		public async Task AsyncReadAwaitable()
		{
			if (!_asyncReading.Set()) return;

			if (!IsConnected)
			{
				Stop(true);
				return;
			}

			await AsyncReadTask(this);
		}

		private static async Task AsyncReadTask(EncryptedTcpContext context)
		{
			using var poolItem = BufferPool.Get();

			var buffer = poolItem.Value;

			while (context.IsConnected)
			{
				try
				{
					var read = await context._stream.ReadAsync(buffer, 0, buffer.Length);
					// A zero-byte read means the peer closed. Stop(true) then makes IsConnected
					// false, and continue lets the while condition end the loop.
					if (!context._stream.CanRead || read == 0)
					{
						context.Stop(true);
						continue;
					}

					await context._nullCrypt.DecryptFromStreamAsync(buffer, 0, read);
				}
				catch (Exception e)
				{
					// Errors after the context has already stopped end the loop silently. IO and
					// disposal errors are expected when the socket drops, so they stop the context
					// without logging.
					if (!context.IsConnected) return;
					context.Stop(true);

					switch (e)
					{
						case IOException _:
						case ObjectDisposedException _:
							break;
						default:
							Logger.Exception(e, "Unhandled exception during network stream reading");
							break;
					}
				}
			}
		}

		public bool IsConnected => !_stopped.Value && _stream.CanRead && _stream.CanWrite;

		private readonly PoolMemoryStream _outputData = new PoolMemoryStream();

		private readonly Toggle _asyncReading = new Toggle();
		private readonly Toggle _stopped = new Toggle();

		/// <summary>
		/// With reset true, the stream is reset on every call and no pending output is drained.
		/// With reset false, a background task writes pending output, stops the layers newest
		/// first, then flushes and disposes the stream. ContextClosed is raised only by the call
		/// whose _stopped.Set() succeeds.
		/// </summary>
		public void Stop(bool reset)
		{
			if (reset)
			{
				NoExceptions.Run(() =>
				{
					_stream.Reset();
				});
			}
			if (_stopped.Set())
			{
				if (!reset)
				{
					AsyncHelper.RunBackgroundTask(async () =>
					{
						try
						{
							using var scope = new Veltelio.Utils.CommonStd.OperationContext.OperationContextScope();

							await _outputDataWriter.PokeAndWait();
							_outputDataWriter.Dispose();

							for (var i = _cryptLayers.Count - 1; i >= 0; i--)
								await _cryptLayers[i].StopAsync();

							await _stream.FlushAsync();
							_stream.Dispose();

							// Keeps this context reachable until the shutdown steps above have
							// finished.
							GC.KeepAlive(this);
						}
						catch (Exception e)
						{
							Logger.Exception(e, "Something went wrong while closing a TCP context");
						}
					});
				}

				ContextClosed?.Invoke(this);
			}
		}

		/// <summary>
		/// Static and given only a weak reference, so the writer does not keep the context alive;
		/// an empty flush sends nothing.
		/// </summary>
		private static async Task WriteFunc(System.WeakReference<EncryptedTcpContext> weak)
		{
			if (!weak.TryGetTarget(out var strongThis)) return;

			var byteArray = strongThis._outputData.FlushToArray();

			if (byteArray.Length != 0) await
				strongThis._cryptLayers[strongThis._cryptLayers.Count - 1].EncryptAsync(byteArray, 0, byteArray.Length);
		}

		public void AddEncryptionLayer(CryptBase layer)
		{
			// Pending output is drained first so that bytes queued before this call go out through
			// the old stack. Example: with only NullCrypt, layer L gets Below = Above = NullCrypt;
			// adding M then sets L.Above = M, M.Below = L and M.Above = NullCrypt.
			if (_outputData.Size > 0)
				AsyncHelper.RunSyncPreserveContext(async () => await _outputDataWriter.PokeAndWait());

			var topCrypt = _cryptLayers[_cryptLayers.Count - 1];
			layer.Below = topCrypt;
			layer.Above = _nullCrypt;
			topCrypt.Above = layer;
			_cryptLayers.Add(layer);

			IsEncrypted = true;
		}

		/// <summary>
		/// Only queues the bytes and wakes the writer, so the task from SendAsync completes before
		/// any byte is written.
		/// </summary>
		public void Send(byte[] buffer, int offset, int count)
		{
			_outputData.Add(buffer, offset, count);
			_outputDataWriter.Poke();
		}

		public Task SendAsync(byte[] buffer, int offset, int count)
		{
			Send(buffer, offset, count);

			return Task.CompletedTask;
		}

		public void SendReference(byte[] buffer)
		{
			_outputData.Add(buffer);
			_outputDataWriter.Poke();
		}

		public Task SendReferenceAsync(byte[] buffer)
		{
			SendReference(buffer);

			return Task.CompletedTask;
		}

		public virtual void Dispose()
		{
			Stop(false);
		}

		/// <summary>
		/// Waits until the writer has processed everything queued so far.
		/// </summary>
		public async Task Flush()
		{
			await _outputDataWriter.PokeAndWait();
		}
	}
}
