/*
 * Turns the gateway Connected DTO into a GatewayConnected event for GATEWAY_CONNECTED; Connected
 * resolves here through the static import of ClientGatewayDtos.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Gateways;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientGatewayDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class GatewayConnectedFormatter : SubscriptionFormatter<GatewayConnected, Connected>
    {
        public GatewayConnectedFormatter() 
            : base(ClientMessageId.GATEWAY_CONNECTED, (ushort) SubscriptionEventType.GatewayConnected)
        {
        }

        /// <summary>
        /// The gateway DTO names its id Id rather than DeviceId, and that value is explicitly
        /// converted to DeviceId.
        /// </summary>
        protected override GatewayConnected CreateEvent(Connected dto) =>
            new GatewayConnected((DeviceId) dto.Id);
    }
}
