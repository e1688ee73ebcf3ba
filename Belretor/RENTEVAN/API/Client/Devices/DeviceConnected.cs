/*
 * Event reporting a device connection with three identifiers: the device itself, its parent and
 * its gateway, all set once by the internal constructor and read-only afterward.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices
{
    public class DeviceConnected : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public DeviceId ParentId { get; }
        public DeviceId GatewayId { get; }
        internal DeviceConnected(DeviceId deviceId, DeviceId parentId, DeviceId gatewayId)
        {
            DeviceId = deviceId;
            ParentId = parentId;
            GatewayId = gatewayId;
        }
    }
}
