/*
 * Event reporting that a gateway connected, identified by a DeviceId, so gateways share the
 * identifier type used for devices.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Gateways
{
    public class GatewayConnected : ApiMessageBase, IEvent
    {
        public DeviceId GatewayId { get; }

        internal GatewayConnected(DeviceId gatewayId)
        {
            GatewayId = gatewayId;
        }
    }
}
