/*
 * Immutable temperature reply: the device, the float value and the Updated time that goes with
 * that value.
 */
using System;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Temperature
{
    public class TemperatureReading
    {
        public DeviceId DeviceId { get; }
        public float Temperature { get; }
        public DateTime Updated { get; }

        internal TemperatureReading(DeviceId deviceId, float temperature, DateTime updated)
        {
            DeviceId = deviceId;
            Temperature = temperature;
            Updated = updated;
        }
    }
}
