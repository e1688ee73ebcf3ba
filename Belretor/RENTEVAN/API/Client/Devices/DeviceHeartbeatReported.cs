/*
 * Event reporting a device heartbeat with a raw status byte; unlike the other device events here,
 * its constructor is public.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices
{
    public class DeviceHeartbeatReported : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public byte Status { get; }

        public DeviceHeartbeatReported(DeviceId deviceId, byte status)
        {
            this.DeviceId = deviceId;
            this.Status = status;
        }
    }
}
