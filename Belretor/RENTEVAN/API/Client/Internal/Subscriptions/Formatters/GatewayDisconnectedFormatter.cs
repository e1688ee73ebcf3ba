/*
 * Maps the gateway Disconnected DTO to a GatewayDisconnected event, bound to GATEWAY_DISCONNECTED
 * and its event type code through the base constructor.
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
    internal class GatewayDisconnectedFormatter : SubscriptionFormatter<GatewayDisconnected, Disconnected>
    {
        public GatewayDisconnectedFormatter() 
            : base(ClientMessageId.GATEWAY_DISCONNECTED, (ushort) SubscriptionEventType.GatewayDisconnected)
        {
        }

        /// <summary>
        /// Only the gateway's Id is carried into the event, through an explicit conversion to
        /// DeviceId.
        /// </summary>
        protected override GatewayDisconnected CreateEvent(Disconnected dto) =>
            new GatewayDisconnected((DeviceId) dto.Id);
    }
}
