/*
 * Frame returns a new array holding the prefix followed by a copy of the payload. Unframe is a
 * state machine whose progress persists across calls in _prefix, _prefixReceived, _message and
 * _messageReceived. One instance must therefore serve a single stream, and calls to it must not
 * overlap. Each delivered segment wraps a new array that the framer no longer touches.
 */
using System;
using System.IO;

namespace Belretor.RENTEVAN.Transport.Common.Framing
{
    /// <summary>
    /// Frames messages on a byte stream as a 4-byte little-endian length followed by that many
    /// bytes. Unframe takes whatever one read returned: it keeps a partial frame until the rest
    /// arrives, delivers every complete frame in order, and throws InvalidDataException for a
    /// length above maxPackageSize.
    /// </summary>
    public class LengthPrefixFramer
    {
        private const int PrefixLength = 4;

        private readonly uint _maxPackageSize;
        private readonly Action<ArraySegment<byte>> _onMessage;

        private readonly byte[] _prefix = new byte[PrefixLength];
        /// <summary>
        /// Counts the prefix bytes collected so far, from 0 to 4.
        /// </summary>
        private int _prefixReceived;
        /// <summary>
        /// Null while a prefix is being read; otherwise holds the body being filled, sized from
        /// that prefix.
        /// </summary>
        private byte[] _message;
        private int _messageReceived;

        public LengthPrefixFramer(uint maxPackageSize, Action<ArraySegment<byte>> onMessage)
        {
            _maxPackageSize = maxPackageSize;
            _onMessage = onMessage ?? throw new ArgumentNullException(nameof(onMessage));
        }

        public ArraySegment<byte> Frame(ArraySegment<byte> message)
        {
            // The unsigned cast lets Count be compared directly with the uint limit.
            if ((uint)message.Count > _maxPackageSize)
                throw new InvalidDataException($"Message of {message.Count} bytes exceeds the maximum package size {_maxPackageSize}.");

            var frame = new byte[PrefixLength + message.Count];
            WriteLength(frame, message.Count);
            Buffer.BlockCopy(message.Array, message.Offset, frame, PrefixLength, message.Count);
            return new ArraySegment<byte>(frame);
        }

        public void Unframe(ArraySegment<byte> data)
        {
            var position = data.Offset;
            var end = data.Offset + data.Count;

            while (position < end)
            {
                if (_message == null)
                {
                    // A prefix may be split across reads. With 2 prefix bytes kept and 1 new byte,
                    // take is 1, _prefixReceived becomes 3 and the method returns to wait for the
                    // fourth byte.
                    var take = Math.Min(PrefixLength - _prefixReceived, end - position);
                    Buffer.BlockCopy(data.Array, position, _prefix, _prefixReceived, take);
                    _prefixReceived += take;
                    position += take;
                    if (_prefixReceived < PrefixLength)
                        return;

                    var length = ReadLength(_prefix);
                    // The length is checked before the allocation, so an oversized prefix never
                    // allocates its buffer.
                    if (length > _maxPackageSize)
                        throw new InvalidDataException($"Frame of {length} bytes exceeds the maximum package size {_maxPackageSize}.");

                    // A zero length gives an empty message, which the completion check below
                    // delivers at once without consuming data.
                    _message = new byte[length];
                    _messageReceived = 0;
                }

                var copy = Math.Min(_message.Length - _messageReceived, end - position);
                Buffer.BlockCopy(data.Array, position, _message, _messageReceived, copy);
                _messageReceived += copy;
                position += copy;

                if (_messageReceived == _message.Length)
                {
                    var message = _message;
                    // State is reset before the callback runs, so the next byte is read as the
                    // start of a new prefix.
                    _message = null;
                    _prefixReceived = 0;
                    _onMessage(new ArraySegment<byte>(message));
                }
            }
        }

        private static void WriteLength(byte[] buffer, int length)
        {
            // Writes little-endian: 300 (0x12C) is stored as 2C 01 00 00.
            buffer[0] = (byte)length;
            buffer[1] = (byte)(length >> 8);
            buffer[2] = (byte)(length >> 16);
            buffer[3] = (byte)(length >> 24);
        }

        private static uint ReadLength(byte[] buffer)
        {
            // Reverses WriteLength. Reading into a uint turns a set top bit into a large length,
            // which the size check rejects, rather than into a negative one.
            return (uint)(buffer[0] | buffer[1] << 8 | buffer[2] << 16 | buffer[3] << 24);
        }
    }
}
