/*
 * Event pushing a new raw long pressure for a device, with no timestamp; its ConvertPressure
 * extension treats the value as µPa.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Sensors.Pressure
{
    public class PressureReadingUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public long Pressure { get; }

        internal PressureReadingUpdated(DeviceId deviceId, long pressure)
        {
            DeviceId = deviceId;
            Pressure = pressure;
        }
    }
}
