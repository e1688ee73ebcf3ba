/*
 * An in-memory two-way stream. Writes go straight out through OutputDataHandler, while WriteInput
 * pushes incoming bytes into the _input buffer, and Read or ReadAsync drain it. The _input buffer
 * also serves as the lock and the Monitor signal; a waiting async reader is parked on
 * _asyncReadBlock. Setting Running to false wakes every waiting reader, and they then return 0.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd.Classes;
using Veltelio.Utils.CommonStd.Tasks;
using Veltelio.Utils.Crypto.Layers;

namespace Veltelio.Utils.Crypto
{
	public class SplitStream : SimpleNoSeekStream<SplitStream>
	{
		public delegate void SplitStreamReadHandler();

		public CryptBase.DataHandler OutputDataHandler;
		public Action InputDataHandler;

		private readonly SlipStream _input = new(false);

		/// <summary>
		/// Setting Running to false wakes blocked Read calls and the pending ReadAsync so that both
		/// return 0; setting it to true only stores the value.
		/// </summary>
		public bool Running
		{
			get => _running;
			set
			{
				_running = value;

				if (_running) return;

				lock (_input)
				{
					Monitor.PulseAll(_input);

					_asyncReadBlock?.TrySetResult(null);
				}
			}
		}

		public void WriteInput(byte[] buffer, int offset, int count)
		{
			lock (_input)
			{
				_input.Write(buffer, offset, count);
				// InputDataHandler runs while the lock is held, after the new bytes have been
				// appended.
				InputDataHandler?.Invoke();
				Monitor.PulseAll(_input);

				_asyncReadBlock?.TrySetResult(null);
			}
		}

		/// <summary>
		/// Blocks while the buffer is empty. Monitor.Wait releases the lock until WriteInput or a
		/// stop pulses it, and the call may return fewer than count bytes.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			var read = 0;
			while (true)
			{
				lock (_input)
				{
					if (!CanRead || !Running) break;

					if (_input.Length == 0L)
					{
						Monitor.Wait(_input);
						continue;
					}

					read = _input.Read(buffer, offset, count);
					break;
				}
			}

			return read;
		}

		/// <summary>
		/// Only one caller may wait at a time; a second call during a wait throws. The token is
		/// checked only at the top of the loop, so it does not end a wait already in progress.
		/// </summary>
		public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			while (!cancellationToken.IsCancellationRequested && CanRead && Running)
			{
				// ReSharper disable once InconsistentlySynchronizedField
				lock (_input)
				{
					if (_input.Length != 0L) return _input.Read(buffer, offset, count);

					if (_asyncReadBlock != null)
					{
						throw new Exception("ReadAsync does not support concurrent calls - who would get what data?");
					}

					// WriteInput completes this source while holding the lock, so continuations
					// run asynchronously and the reader does not resume on the writer's thread.
					_asyncReadBlock = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
				}

				await _asyncReadBlock.Task;

				// ReSharper disable once InconsistentlySynchronizedField
				lock (_input)
				{
					// Clearing the source under the lock lets the next wait create a fresh one.
					_asyncReadBlock = null;
				}
			}

			return 0;
		}

		public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback? callback,
			object? state) => ReadAsync(buffer, offset, count).HandleCallback(callback, state);

		public override int EndRead(IAsyncResult asyncResult) => ((Task<int>) asyncResult).GetAwaiter().GetResult();

		// ReSharper disable once CognitiveComplexity
		public override void Write(byte[] buffer, int offset, int count)
		{
			// Nothing is buffered, and with no handler set the bytes are dropped.
			OutputDataHandler?.Invoke(buffer, offset, count);
		}

		public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			// A cancelled token skips the write, yet the returned task still completes
			// successfully.
			if (!cancellationToken.IsCancellationRequested) Write(buffer, offset, count);

			return Task.CompletedTask;
		}

		public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback? callback,
			object? state) => WriteAsync(buffer, offset, count).HandleCallback(callback, state);

		public override void EndWrite(IAsyncResult asyncResult) => ((Task) asyncResult).GetAwaiter().GetResult();

		public bool DataAvailable
		{
			get
			{
				lock (_input) return _input.Length > 0L;
			}
		}

		/// <summary>
		/// CanRead and CanWrite both follow Running.
		/// </summary>
		public override bool CanRead => Running;
		public override bool CanSeek => false;
		public override bool CanWrite => Running;
		private bool _running = true;

		private TaskCompletionSource<object> _asyncReadBlock;

	}
}
