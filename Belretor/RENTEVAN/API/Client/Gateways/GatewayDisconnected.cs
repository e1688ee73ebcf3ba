/*
 * Event reporting that a gateway disconnected; it carries only the gateway's DeviceId, set through
 * the internal constructor.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Gateways
{
    public class GatewayDisconnected : ApiMessageBase, IEvent
    {
        public DeviceId GatewayId { get; }

        internal GatewayDisconnected(DeviceId gatewayId)
        {
            GatewayId = gatewayId;
        }
    }
}
