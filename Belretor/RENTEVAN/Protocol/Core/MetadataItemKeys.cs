/*
 * Fixed string keys for metadata entries, each equal to its own constant name.
 */
namespace Belretor.RENTEVAN.Protocol.Core
{
    public static class MetadataItemKeys
    {
        public const string SequenceNumber = "SequenceNumber";
        public const string RelayEntryType = "RelayEntryType";
        public const string DeviceUnreachable = "DeviceUnreachable";
    }
}
