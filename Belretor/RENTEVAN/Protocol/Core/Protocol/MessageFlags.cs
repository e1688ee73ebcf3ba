/*
 * Single-byte flag values for a message header; PART and LAST are separate bits.
 */
namespace Belretor.RENTEVAN.Protocol.Core.Protocol
{
    public static class MessageFlags
    {
        public const byte NONE = 0;
        public const byte PART = 0x01;
        public const byte LAST = 0x02;
    }
}
