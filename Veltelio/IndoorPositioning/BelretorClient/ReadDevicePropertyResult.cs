/*
 * Wraps a single raw byte array, Value, with no other members.
 */
namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class ReadDevicePropertyResult
    {
        public byte[] Value { get; set; }
    }
}
