using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Veltelio.SmuxClient.Contracts;
using Veltelio.Utils.Crypto;

namespace Veltelio.SmuxClient.Implementation
{
    /// <summary>
    /// One SmuxMessage on the wire, built from the bytes of SmuxTcpConstants:
    /// begin byte (MessageBeginDefault, MessageBeginError for a refusal), MessageHeaderBegin,
    /// TimestampSize ASCII digits (milliseconds since 1970 UTC), OperationIdSize ASCII characters of
    /// operation id (padded with spaces), the message text as UTF-8, MessageEndLf.
    /// After the two leading bytes every byte below 0x20 (all frame bytes) is sent as ChannelEscape, byte + ChannelEscapeOffset.
    /// </summary>
    public class SmuxFrame
    {
        public SmuxMessage Message { get; set; }

        public static byte[] Encode(SmuxMessage message)
        {
            var operationId = (message.OperationId ?? "").PadRight(SmuxTcpConstants.OperationIdSize);
            if (operationId.Length > SmuxTcpConstants.OperationIdSize)
            {
                operationId = operationId.Substring(0, SmuxTcpConstants.OperationIdSize);
            }

            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString("D" + SmuxTcpConstants.TimestampSize, CultureInfo.InvariantCulture);
            var body = new List<byte>(Encoding.ASCII.GetBytes(timestamp + operationId));
            body.AddRange(Encoding.UTF8.GetBytes(message.Message ?? ""));

            var frame = new List<byte>(body.Count + 8) {SmuxTcpConstants.MessageBeginDefault, SmuxTcpConstants.MessageHeaderBegin};
            foreach (var b in body)
            {
                if (b < SmuxTcpConstants.ChannelEscapeOffset)
                {
                    frame.Add(SmuxTcpConstants.ChannelEscape);
                    frame.Add((byte) (b + SmuxTcpConstants.ChannelEscapeOffset));
                }
                else
                {
                    frame.Add(b);
                }
            }

            frame.Add(SmuxTcpConstants.MessageEndLf);
            return frame.ToArray();
        }
    }

    /// <summary>
    /// Collects the bytes of a link across reads and hands back each complete frame. Bytes outside a
    /// frame are skipped; an unescaped begin byte inside a frame starts a new frame.
    /// </summary>
    public class SmuxFrameReader
    {
        private readonly List<byte> _frame = new List<byte>();
        private bool _inFrame;
        private bool _escape;

        public List<SmuxFrame> Add(byte[] buffer, int offset, int count)
        {
            var frames = new List<SmuxFrame>();
            for (var i = offset; i < offset + count; i++)
            {
                var b = buffer[i];
                if (b >= SmuxTcpConstants.MessageBeginDefault && b <= SmuxTcpConstants.MessageBeginMax &&
                    b != SmuxTcpConstants.MessageEndStx)
                {
                    _frame.Clear();
                    _frame.Add(b);
                    _inFrame = true;
                    _escape = false;
                }
                else if (!_inFrame)
                {
                }
                else if (b == SmuxTcpConstants.MessageEndLf || b == SmuxTcpConstants.MessageEndCr)
                {
                    _inFrame = false;
                    var frame = Decode(_frame);
                    if (frame != null) frames.Add(frame);
                }
                else if (_escape)
                {
                    _frame.Add((byte) (b - SmuxTcpConstants.ChannelEscapeOffset));
                    _escape = false;
                }
                else if (b == SmuxTcpConstants.ChannelEscape)
                {
                    _escape = true;
                }
                else
                {
                    _frame.Add(b);
                }
            }

            return frames;
        }

        private static SmuxFrame Decode(List<byte> bytes)
        {
            var header = 2 + SmuxTcpConstants.TimestampSize + SmuxTcpConstants.OperationIdSize;
            if (bytes.Count < header || bytes[1] != SmuxTcpConstants.MessageHeaderBegin) return null;

            var array = bytes.ToArray();
            var operationId = Encoding.ASCII.GetString(array, 2 + SmuxTcpConstants.TimestampSize, SmuxTcpConstants.OperationIdSize).TrimEnd();

            return new SmuxFrame
            {
                Message = new SmuxMessage
                {
                    OperationId = operationId.Length == 0 ? null : operationId,
                    Message = Encoding.UTF8.GetString(array, header, array.Length - header),
                }
            };
        }
    }
}
