/*
 * Immutable pressure reply holding a raw long value; PressureReadingsExtensions reads that value
 * as µPa when converting.
 */
using System;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Pressure
{
    public class PressureReading
    {
        public DeviceId DeviceId { get; }
        public long Pressure { get; }
        public DateTime Updated { get; }

        internal PressureReading(DeviceId deviceId, long pressure, DateTime updated)
        {
            DeviceId = deviceId;
            Pressure = pressure;
            Updated = updated;
        }
    }
}
