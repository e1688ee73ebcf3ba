/*
 * Event giving a device id and an int angle, built through an internal constructor with no
 * metadata argument.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
    public class RiserAngleUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public int Angle { get; }

        internal RiserAngleUpdated(DeviceId deviceId, int angle) : base()
        {
            DeviceId = deviceId;
            Angle = angle;
        }
    }
}
