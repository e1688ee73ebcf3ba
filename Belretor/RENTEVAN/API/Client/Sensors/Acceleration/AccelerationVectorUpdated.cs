/*
 * Event for an acceleration reading, pairing a device id with a Direction of three signed per-axis
 * values and an int Acceleration value; AccelerationVectorUpdatedFormatter builds it from the DTO.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Acceleration
{
    public class AccelerationVectorUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public Direction Direction { get; }
        public int Acceleration { get; }

        internal AccelerationVectorUpdated(DeviceId deviceId, Direction direction, int acceleration) : base()
        {
            DeviceId = deviceId;
            Direction = direction;
            Acceleration = acceleration;
        }
    }
}
