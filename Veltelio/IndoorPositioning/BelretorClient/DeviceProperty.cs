/*
 * Pairs a string property name with its raw byte array value.
 */
namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class DeviceProperty
    {
        public string Property { get; set; }
        public byte[] Value { get; set; }
    }
}
