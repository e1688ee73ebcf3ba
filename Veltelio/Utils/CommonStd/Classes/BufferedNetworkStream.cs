/*
 * Wraps a TcpClient so that writes are collected in a pooled byte buffer and sent by a background
 * flush task, while reads go straight to the client's NetworkStream. Write appends to _buffer and
 * pokes the flush task, whose runs of WriteFunc drain the buffer into the stream. A failed write
 * raises WriteError, which by default cancels pending reads and closes the connection. The rest
 * adds TcpClient helpers, a byte-at-a-time reader over chunked reads, and Stream bases that reject
 * seeking.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd.ClrExtensions;
using Veltelio.Utils.CommonStd.Tasks;

namespace Veltelio.Utils.CommonStd.Classes
{
    public class BufferedNetworkStream : IDisposable
    {
        public delegate void WriteErrorHandler();

        private readonly TcpClient _client;

        /// <summary>
        /// Looked up on each use and null once the client has no stream, which CanWrite, CanRead,
        /// WriteFunc and DisposeChildren check for.
        /// </summary>
        private NetworkStream Stream => _client.GetStreamOrNull();

        public event WriteErrorHandler WriteError;

        /// <summary>
        /// Static and given only a weak reference, so the flush task keeps no strong reference to
        /// the stream; once the stream has been collected a run does nothing.
        /// </summary>
        private static async Task WriteFunc(WeakReference<BufferedNetworkStream> weak)
        {
            if (!weak.TryGetTarget(out var target))
                return;
            try
            {
                var stream = target.Stream;
                if (stream == null)
                    return;
                // Takes everything buffered so far and empties the buffer in one locked step, so
                // data added during the awaits below waits for the next run.
                var array = target._buffer.FlushToArray();
                if (array.Length == 0)
                    return;
                await stream.WriteAsync(array, 0, array.Length);
                await stream.FlushAsync();
            }
            catch
            {
                // Any exception from writing or flushing lands here; with the constructor's
                // handler this closes the connection, after which CanWrite makes Write drop data.
                target.WriteError?.Invoke();
            }
        }
        
       
        private readonly PoolMemoryStream _buffer = new PoolMemoryStream();
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private readonly DoubleAsyncTask<WeakReference<BufferedNetworkStream>> _flushAsyncTask;

        
        public BufferedNetworkStream(TcpClient client)
        {
            _client = client;
            _flushAsyncTask = new DoubleAsyncTask<WeakReference<BufferedNetworkStream>>(WriteFunc, new WeakReference<BufferedNetworkStream>(this));
            // Makes the first failed flush cancel reads through _cancel and close the client.
            WriteError += DisposeChildren;
        }

        public bool CanWrite => _client.Connected && Stream?.CanWrite == true;

        public bool CanRead => _client.Connected && Stream?.CanRead == true;

        public async Task<int> ReadAsync(byte[] buffer, int offset, int count)
        {
            return await ReadAsync(buffer, offset, count, CancellationToken.None);
        }
        
        public async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancel)
        {
            // The linked source lets either the caller's token or _cancel, which DisposeChildren
            // cancels, abort the read; it is disposed once the read finishes.
            using (var combined = CancellationTokenSource.CreateLinkedTokenSource(_cancel.Token, cancel))
                return await Stream.ReadAsync(buffer, offset, count, combined.Token);
        }

        public void BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            Stream.BeginRead(buffer, offset, count, callback, state);
        }

        public int EndRead(IAsyncResult asyncResult)
        {
            return Stream.EndRead(asyncResult);
        }

        /// <summary>
        /// This copies the byte array internally, so it will not be modified later.
        /// </summary>
        public void Write(byte[] data, int offset, int count)
        {
            // Writes made while the connection is not writable are dropped without any error.
            if (!CanWrite)
                return;
            _buffer.Add(data, offset, count);
            _flushAsyncTask.Poke();
        }

        private void DisposeChildren()
        {
            // Cancelling first stops pending ReadAsync calls before the stream and client are
            // closed.
            NoExceptions.Run(() => _cancel.Cancel());
            NoExceptions.Run(() => Stream?.Flush());
            NoExceptions.Run(() => _client.Close());
            NoExceptions.Run(() => Stream?.Close());
            NoExceptions.Run(() => Stream?.Dispose());
        }

        public void Dispose()
        {
            DisposeChildren();
            _flushAsyncTask?.Dispose();
            _cancel?.Dispose();
        }

        public async Task FlushAsync()
        {
            await _flushAsyncTask.PokeAndWait();
        }

        public void Reset()
        {
            _client.Reset();
        }
    }

    public static class TcpClientExtensions
    {
        /// <summary>
        /// GetStream throws InvalidOperationException when the client is not connected; that case
        /// becomes null.
        /// </summary>
        public static NetworkStream GetStreamOrNull(this TcpClient client)
        {
            try
            {
                return client.GetStream(); 
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
        public static void Reset(this TcpClient client)
        {
            try
            {
                // Lingering on with a zero timeout makes Close reset the connection at once and
                // discard unsent data instead of shutting down gracefully; any exception is
                // swallowed.
                client.Client.LingerState = new LingerOption(true, 0 /* '0' value is important here*/);
                client.Client.Close();
                client.Close();
            }
            catch { }
        }
    }

    /// <summary>
    /// Serves bytes one at a time from a chunk: _bytesRead is the chunk length and _bufferPosition
    /// the next byte to return.
    /// </summary>
    public class SingleByteReader
    {
        private const int BufferSize = 4096;

        private byte[] _buffer;
        private int _bufferPosition;
        private int _bytesRead;
        private readonly Func<CancellationToken, Task<int>> _readFromStream;

        public SingleByteReader(BufferedNetworkStream stream)
        {
            _buffer = new byte[BufferSize];
            _readFromStream = async cancel => await stream.ReadAsync(_buffer, 0, BufferSize, cancel);
        }
        
        public SingleByteReader(System.IO.Stream stream)
        {
            _buffer = new byte[BufferSize];
            _readFromStream = async cancel => await stream.ReadAsync(_buffer, 0, BufferSize, cancel);
        }

        /// <summary>
        /// Each taken array becomes the buffer itself, so _buffer stays null until the first read,
        /// which still refills because both counters start at 0.
        /// </summary>
        public SingleByteReader(SlimAsyncQueue<byte[]> inputBuffer)
        {
            _readFromStream = async cancel => 
                {
                    _buffer = await inputBuffer.TakeAsync(cancel);
                    return _buffer.Length;
                };
        }

        public async Task<byte> ReadAsync()
        {
            return await ReadAsync(CancellationToken.None);
        }
        
        public async Task<byte> ReadAsync(CancellationToken cancel)
        {
            // Equal counters mean the chunk is used up, including the initial 0 == 0. A read of 0
            // bytes, such as end of stream, throws IOException instead of returning a byte.
            if (_bufferPosition == _bytesRead)
            {
                _bytesRead = await _readFromStream(cancel);
                if (_bytesRead <= 0)
                    throw new System.IO.IOException("Bytes read less or equal to 0");
                
                _bufferPosition = 0;
            }
            return _buffer[_bufferPosition++];
        }
    }

    /// <summary>
    /// A stream that doesn't implement seeking support, can be useful for many purposes. 
    /// </summary>
    public abstract class NoSeekStream<T> : System.IO.Stream
    {
        private readonly string _typeName = typeof(T).Name;

        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            throw new ApplicationException("Can not seek in " + _typeName);
        }

        public override void SetLength(long value)
        {
            throw new ApplicationException("Can not set length of " + _typeName);
        }

        public override bool CanSeek => false;

        public override long Length => throw new ApplicationException("Can not get length of " + _typeName);

        public override long Position
        {
            get => throw new ApplicationException("Can not get position of " + _typeName);
            set => throw new ApplicationException("Can not set position of " + _typeName);
        }
    }
    
    /// <summary>
    /// Reports read and write support and has a no-op Flush; derived types still supply Read and
    /// Write.
    /// </summary>
    public abstract class SimpleNoSeekStream<T> : NoSeekStream<T>
    {
        public override bool CanRead => true;

        public override bool CanWrite => true;

        public override void Flush()
        {
        }
    }
}
