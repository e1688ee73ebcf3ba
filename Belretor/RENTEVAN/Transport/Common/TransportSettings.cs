namespace Belretor.RENTEVAN.Transport.Common
{
    /// <summary>
    /// Sizes shared by transports: BufferSize is the read size and the largest frame.
    /// </summary>
    public class TransportSettings
    {
        public int BufferSize { get; set; } = 65536;
        public int BuffersCount { get; set; } = 20;
        public int SendQueueSize { get; set; } = 4096;
    }
}
