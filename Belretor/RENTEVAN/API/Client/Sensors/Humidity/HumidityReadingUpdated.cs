/*
 * Event pushing a new humidity value for a device. Unlike HumidityReading, it carries no
 * timestamp.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Sensors.Humidity
{
    public class HumidityReadingUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public float Humidity { get; }

        internal HumidityReadingUpdated(DeviceId deviceId, float humidity)
        {
            DeviceId = deviceId;
            Humidity = humidity;
        }
    }
}
