/*
 * Maps the beacon Connected DTO to a BeaconConnected event, tied to the BEACON_CONNECTED message
 * id and event type through the base constructor.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientBeaconDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class BeaconConnectedFormatter : SubscriptionFormatter<BeaconConnected, Connected>
    {
        public BeaconConnectedFormatter()
            : base(ClientMessageId.BEACON_CONNECTED, (ushort) SubscriptionEventType.BeaconConnected)
        {
        }

        protected override BeaconConnected CreateEvent(Connected dto)
        {
            // Three ids are wrapped in the order beacon, parent, gateway; because all three share
            // the DeviceId type, the compiler would not catch a swapped order.
            return new BeaconConnected(new DeviceId(dto.BeaconId), new DeviceId(dto.ParentId), new DeviceId(dto.GatewayId));
        }
    }
}
