/*
 * Turns a connected stream, plain or TLS, into a message connection. Outgoing messages enter a
 * bounded multi-producer queue and get a length prefix from the framer. Incoming bytes land in one
 * fixed buffer, and the framer splits them into messages for the registered callback. The
 * _isSending flag makes sure only one BeginWrite is in flight; each write completion clears the
 * flag and drains the next message. Reading starts with RegisterReceiveCallback and goes on by
 * chaining BeginRead from OnEndRead. Read and write errors, end of stream and Dispose all go
 * through HandleClose, which marks the connection closed and raises ConnectionClosed.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Belretor.RENTEVAN.Common.Collections;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Transport.Common;
using Belretor.RENTEVAN.Transport.Common.Framing;

namespace Belretor.RENTEVAN.Transport.Tcp
{
    internal class TcpConnection : ITransportConnection
    {
        private readonly TcpSettings _settings;
        private readonly Stream _stream;
        private readonly ILogger _logger;
        private readonly LengthPrefixFramer _framer;

        /// <summary>
        /// Holds 0 or 1 and changes only through Interlocked, so whoever swaps it from 0 to 1 owns
        /// the stream's write side.
        /// </summary>
        private int _isSending;
        /// <summary>
        /// Counts messages that are queued but not yet taken out. TrySend uses it to notice
        /// messages added while it was releasing the flag.
        /// </summary>
        private int _queuedCount;
        private volatile bool _isClosed;
        private readonly MpmcQueue<ArraySegment<byte>> _sendQueue;
        /// <summary>
        /// One buffer is reused for every read. This holds because the next read starts only after
        /// Unframe has consumed the current bytes.
        /// </summary>
        private readonly byte[] _receiveBuffer;
        private Action<ITransportConnection, ArraySegment<byte>> _receiveCallback;

        private TcpClient _tcpClient;

        public event Action<ITransportConnection, SocketError, Exception> ConnectionClosed;
        public Guid Id { get; }
        public IPEndPoint RemoteEndPoint { get; }
        public IPEndPoint LocalEndPoint { get; }

        public TcpConnection(
            Guid id,
            IPEndPoint endPoint,
            TcpSettings settings,
            Stream stream)
        {
            Id = id;
            LocalEndPoint = endPoint;
            _settings = settings;
            _stream = stream;
            // The framer calls FramerMessageReceived for each complete message it rebuilds from
            // the incoming bytes.
            _framer = new LengthPrefixFramer((uint)settings.BufferSize, FramerMessageReceived);
            _sendQueue = new MpmcQueue<ArraySegment<byte>>(settings.SendQueueSize);
            _receiveBuffer = new byte[_settings.BufferSize];
        }

        public void RegisterReceiveCallback(Action<ITransportConnection, ArraySegment<byte>> receiveCallback)
        {
            _receiveCallback = receiveCallback;
            // Reading starts here, not in the constructor, so incoming bytes are not unframed
            // before a receiver exists.
            TryReceive();
        }

        /// <summary>
        /// When the queue is full, the caller spins until a slot frees up. Once the connection has
        /// closed, a message that finds the queue full is dropped.
        /// </summary>
        public void Send(ArraySegment<byte> message)
        {
            var spinWait = new SpinWait();
            while (!_sendQueue.TryEnqueue(message))
            {
                if (_isClosed) return;
                spinWait.SpinOnce();
            }

            // A TrySend on another thread may take this message out before this increment runs,
            // briefly leaving the count at -1. That is why TrySend checks for <= 0.
            Interlocked.Increment(ref _queuedCount);
            // Returns at once if another thread holds the send flag; that thread will reach this
            // message.
            TrySend();
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            HandleClose(SocketError.Shutdown);

            // Disposing the stream fails any pending read or write, and their callbacks then go
            // through HandleClose.
            _stream.Dispose();
        }

        public int SendQueueSize { get; }
        public int ReceiveQueueSize { get; }

        private void TrySend()
        {
            var dequeueResult = new ArraySegment<byte>();

            try
            {
                // Each pass claims the flag. It then either starts one write and returns still
                // holding the flag, or releases the flag. Example: thread A finds the queue empty
                // while thread B enqueues, raises the count to 1 and fails to claim the flag. A
                // releases the flag, reads 1, loops, claims the flag again and sends B's message.
                while (Interlocked.CompareExchange(ref _isSending, 1, 0) == 0)
                {
                    if (_sendQueue.TryDequeue(ref dequeueResult))
                    {
                        Interlocked.Decrement(ref _queuedCount);
                        // The framed segment is handed to BeginWrite, and the flag stays held
                        // until OnEndWrite.
                        var transportFrame = _framer.Frame(dequeueResult);
                        _stream.BeginWrite(
                            transportFrame.Array,
                            transportFrame.Offset,
                            transportFrame.Count,
                            OnEndWrite,
                            null);
                        return;
                    }
                    else
                    {
                        // The flag is released when the queue is empty. A message enqueued just
                        // before this release is picked up by claiming the flag again.
                        Interlocked.Exchange(ref _isSending, 0);
                        if (Volatile.Read(ref _queuedCount) <= 0) return;
                    }
                }
            }
            catch (SocketException e)
            {
                // If BeginWrite throws, the flag stays 1, so no later send starts on this
                // connection.
                HandleClose(e.SocketErrorCode, e);
            }
            catch (ObjectDisposedException e)
            {
                HandleClose(SocketError.SocketError, e);
            }
            catch (Exception e)
            {
                HandleClose(SocketError.SocketError, e);
            }
        }

        /// <summary>
        /// A failed write closes the connection, and the flag stays set so no further sends start.
        /// </summary>
        private void OnEndWrite(IAsyncResult ar)
        {
            try
            {
                _stream.EndWrite(ar);
            }
            catch (SocketException e)
            {
                HandleClose(e.SocketErrorCode, e);
                return;
            }
            catch (ObjectDisposedException e)
            {
                HandleClose(SocketError.SocketError, e);
                return;
            }
            catch (Exception e)
            {
                HandleClose(SocketError.SocketError, e);
                return;
            }

            // The flag is released only after a successful write, and TrySend then sends any
            // message still queued.
            Interlocked.Exchange(ref _isSending, 0);
            TrySend();
        }

        private void FramerMessageReceived(ArraySegment<byte> message)
        {
            // Runs synchronously inside Unframe on the read completion thread, so a slow receiver
            // holds up the next read.
            _receiveCallback?.Invoke(this, message);
        }

        private void TryReceive()
        {
            try
            {
                // Asks for up to a full buffer; the bytes actually read arrive in OnEndRead.
                _stream.BeginRead(_receiveBuffer, 0, _receiveBuffer.Length, OnEndRead, null);
            }
            catch (Exception e)
            {
                HandleClose(SocketError.SocketError, e);
            }
        }

        private void OnEndRead(IAsyncResult ar)
        {
            int bytesRead;
            try
            {
                bytesRead = _stream.EndRead(ar);
                // A return of 0 means the peer closed. The empty segment still goes to Unframe
                // before the check below closes the connection.
                _framer.Unframe(new ArraySegment<byte>(_receiveBuffer, 0, bytesRead));
            }
            catch (SocketException e)
            {
                HandleClose(e.SocketErrorCode, e);
                return;
            }
            catch (ObjectDisposedException e)
            {
                HandleClose(SocketError.SocketError, e);
                return;
            }
            catch (Exception e)
            {
                HandleClose(SocketError.SocketError, e);
                return;
            }

            if (bytesRead <= 0)
            {
                HandleClose(SocketError.Shutdown);
                return;
            }

            // The next read starts only after this buffer's bytes are unframed, so the shared
            // buffer is never overwritten while it is being parsed.
            TryReceive();
        }

        private void HandleClose(SocketError error, Exception ex = null)
        {
            // Set before the event fires, so a Send spinning on a full queue stops and drops its
            // message.
            _isClosed = true;
            ConnectionClosed?.Invoke(this, error, ex);
        }
    }
}
