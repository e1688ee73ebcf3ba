/*
 * Immutable humidity reply: the device, the float value and the Updated time that goes with that
 * value.
 */
using System;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Humidity
{
    public class HumidityReading
    {
        public DeviceId DeviceId { get; }
        public float Humidity { get; }
        public DateTime Updated { get; }

        internal HumidityReading(DeviceId deviceId, float humidity, DateTime updated)
        {
            DeviceId = deviceId;
            Humidity = humidity;
            Updated = updated;
        }
    }
}
