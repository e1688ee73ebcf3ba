/*
 * Event giving one device's CO2 reading as a ushort, so the value lies between 0 and 65535; its
 * constructor is internal.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Co2Level
{
    public class Co2LevelReadingUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public ushort Co2Level { get; }

        internal Co2LevelReadingUpdated(DeviceId deviceId, ushort co2Level) : base()
        {
            DeviceId = deviceId;
            Co2Level = co2Level;
        }
    }
}
