/*
 * Event reporting that a device disconnected; it holds only the device identifier, set by the
 * internal constructor.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices
{
    public class DeviceDisconnected : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        internal DeviceDisconnected(DeviceId deviceId)
        {
            DeviceId = deviceId;
        }
    }
}
