/*
 * Event pushing a new float temperature for a device. Unlike TemperatureReading, it carries no
 * timestamp.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Sensors.Temperature
{
    public class TemperatureReadingUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public float Temperature { get; }

        internal TemperatureReadingUpdated(DeviceId deviceId, float temperature)
        {
            DeviceId = deviceId;
            Temperature = temperature;
        }
    }
}
