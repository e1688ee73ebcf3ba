/*
 * Carries a Success flag and an array of DeviceProperty name-and-value pairs.
 */
namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class GetDevicePropertiesResponse
    {
        public bool Success { get; set; }
        public DeviceProperty[] Properties { get; set; }
    }
}
