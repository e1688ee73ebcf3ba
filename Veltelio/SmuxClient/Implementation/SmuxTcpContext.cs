/*
 * Turns the bytes an encrypted TCP link receives into SmuxFrames and hands each one to a callback.
 * Outgoing SmuxMessages are encoded as frames for the same link.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using Veltelio.SmuxClient.Contracts;
using Veltelio.Utils.Crypto;

namespace Veltelio.SmuxClient.Implementation
{
    /// <summary>
    /// A Smux link: the TCP context (with its encryption layers) that reads and writes SmuxFrames.
    /// </summary>
    public class SmuxTcpContext : EncryptedTcpContext
    {
        private readonly SmuxFrameReader _reader = new SmuxFrameReader();
        private readonly Func<SmuxFrame, Task> _onFrame;

        public SmuxTcpContext(TcpClient client, Func<SmuxFrame, Task> onFrame) : base(client, true)
        {
            _onFrame = onFrame;
        }

        protected override async Task OnReceiveDataAsync(byte[] buffer, int offset, int count)
        {
            // Frames are awaited one at a time, so the callback sees them in order and gets the
            // next only after the previous one's task completes.
            foreach (var frame in _reader.Add(buffer, offset, count))
            {
                await _onFrame(frame);
            }
        }

        public void Send(SmuxMessage message)
        {
            SendReference(SmuxFrame.Encode(message));
        }
    }
}
