/*
 * Turns the beacon Disconnected DTO into a BeaconDisconnected event for the BEACON_DISCONNECTED
 * message, and gives the base formatter the event type as a ushort.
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
    internal class BeaconDisconnectedFormatter : SubscriptionFormatter<BeaconDisconnected, Disconnected>
    {
        public BeaconDisconnectedFormatter() 
            : base(ClientMessageId.BEACON_DISCONNECTED, (ushort) SubscriptionEventType.BeaconDisconnected)
        {
        }

        protected override BeaconDisconnected CreateEvent(Disconnected dto)
        {
            // Only the beacon id is carried into the event, wrapped as a DeviceId.
            return new BeaconDisconnected(new DeviceId(dto.BeaconId));
        }
    }
}
