/*
 * Frames a message as a fixed 20-byte header (version, flags, little-endian ushort message id,
 * 16-byte correlation Guid) followed by a payload. FromArraySegment parses a received segment into
 * a new instance with its own copy of the payload. ToArraySegment writes the header and payload
 * into a new or caller-supplied buffer, and GetSize gives the length both use.
 */
using System;

namespace Belretor.RENTEVAN.Protocol.Core.Protocol
{
    public class MessagePackage
    {
        public ushort MessageId { get; }
        public byte Version { get; }
        public byte Flags { get; }
        public Guid CorrelationId { get; }
        public byte[] Data { get; }

        /// <summary>
        /// Field widths in bytes; each offset below is the running sum of these, so 1+1+2+16 gives
        /// DATA_OFFSET 20.
        /// </summary>
        private const int VERSION_LENGTH = 1;
        private const int FLAGS_LENGTH = 1;
        private const int TYPE_LENGTH = 2;
        private const int CORRELATION_ID_LENGTH = 16;

        // start indexes of message parts in binary message
        private const int VERSION_OFFSET = 0;
        private const int FLAGS_OFFSET = 1;
        private const int TYPE_OFFSET = 2;
        private const int CORRELATION_ID_OFFSET = 4;
        private const int DATA_OFFSET = 20;

        public MessagePackage(ushort messageId, Guid correlationId)
            : this(messageId, MessageFlags.NONE, correlationId, null, 0)
        {
        }

        public MessagePackage(ushort messageId, Guid correlationId, byte[] data)
            : this(messageId, MessageFlags.NONE, correlationId, data, 0)
        {
        }

        /// <summary>
        /// Version defaults to 0; data may be null, which GetSize and ToArraySegment treat as an
        /// empty payload.
        /// </summary>
        public MessagePackage(ushort messageId, byte flags, Guid correlationId, byte[] data, byte version = 0)
        {
            Version = version;
            Flags = flags;
            MessageId = messageId;
            CorrelationId = correlationId;
            Data = data;
        }

        public static MessagePackage FromArraySegment(ArraySegment<byte> message)
        {
            if (message.Array == null)
            {
                throw new InvalidOperationException("message.Array is null");
            }

            // The 20-byte minimum guarantees the whole header can be read; a segment of exactly 20
            // bytes yields an empty payload.
            if (message.Count < DATA_OFFSET)
            {
                throw new ArgumentException($"Message is too short. Required length at least {DATA_OFFSET}, actual length {message.Count}.", nameof(message));
            }

            var version   = message.Array[VERSION_OFFSET + message.Offset];
            var flags     = message.Array[FLAGS_OFFSET + message.Offset];
            // Little-endian: bytes 0x2C then 0x01 give 0x2C | 0x0100 = 300.
            ushort msgId  = (ushort) (message.Array[TYPE_OFFSET + message.Offset] | (message.Array[TYPE_OFFSET + 1 + message.Offset] << 8));
            // The Guid is built from a 16-byte copy, matching the layout that ToByteArray writes
            // when sending.
            var guidBytes = new byte[CORRELATION_ID_LENGTH];
            Buffer.BlockCopy(message.Array, CORRELATION_ID_OFFSET + message.Offset, guidBytes, 0, CORRELATION_ID_LENGTH);
            var correlationId = new Guid(guidBytes);

            var dataLength = message.Count - DATA_OFFSET;
            var dataOffset = DATA_OFFSET + message.Offset;
            // The payload is always copied into a new array, so the result does not share the
            // caller's buffer; for a 20-byte segment it is a zero-length array, not null.
            var data       = new byte[dataLength];
            if (dataLength > 0)
            {
                Buffer.BlockCopy(message.Array, dataOffset, data, 0, dataLength);
            }

            return new MessagePackage(msgId, flags, correlationId, data, version);
        }

        public ArraySegment<byte> ToArraySegment()
        {
            var finalMsgLength = GetSize();
            var buffer         = new byte[finalMsgLength];
            return ToArraySegment(new ArraySegment<byte>(buffer));
        }

        /// <summary>
        /// Writes from the start of the given segment and returns a segment trimmed to the message
        /// length, so a larger buffer can be passed; bytes past the message are left untouched.
        /// </summary>
        public ArraySegment<byte> ToArraySegment(ArraySegment<byte> source)
        {
            if (source.Array == null)
            {
                throw new InvalidOperationException("source.Array is null");
            }

            var finalMsgLength = GetSize();
            if (source.Count < finalMsgLength)
            {
                throw new ArgumentException($"Source buffer is too small for this message. Required length {finalMsgLength}, actual length {source.Count}.", nameof(source));
            }

            source.Array[source.Offset]     = Version;
            source.Array[source.Offset + FLAGS_OFFSET] = Flags;
            // Low byte first, mirroring the little-endian read in FromArraySegment.
            source.Array[source.Offset + TYPE_OFFSET] = (byte) MessageId;
            source.Array[source.Offset + TYPE_OFFSET + 1] = (byte) (MessageId >> 8);
            Buffer.BlockCopy(CorrelationId.ToByteArray(), 0, source.Array, source.Offset + CORRELATION_ID_OFFSET, CORRELATION_ID_LENGTH);

            if (Data != null && Data.Length > 0)
            {
                Buffer.BlockCopy(Data, 0, source.Array, source.Offset + DATA_OFFSET, Data.Length);
            }

            return new ArraySegment<byte>(source.Array, source.Offset, finalMsgLength);
        }

        /// <summary>
        /// Header length plus payload length; for example, a 5-byte payload gives 25.
        /// </summary>
        public int GetSize()
        {
            return DATA_OFFSET + (Data?.Length ?? 0);
        }
    }
}
