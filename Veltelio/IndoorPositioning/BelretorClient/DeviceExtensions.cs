namespace Veltelio.IndoorPositioning.BelretorClient
{
    public static class DeviceExtensions
    {
        /// <summary>
        /// The model name the backend's device type gives the model number; null without one.
        /// </summary>
        public static string GetDeviceType(this Device device) => device.ModelNumber == null
            ? null
            : new Belretor.RENTEVAN.API.Client.Devices.Device(default, 0, device.ModelNumber, default, null, null, 0, default).ModelName;
    }
}
