/*
 * Maps the beacon DevicesDisconnected DTO to the API DevicesDisconnected event for
 * BEACON_DEVICES_DISCONNECTED; the alias gives the short name to the API type, so the DTO is
 * written with its namespace-qualified name.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons.Disconnect;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientBeaconDtos;
using DevicesDisconnected = Belretor.RENTEVAN.API.Client.Beacons.Disconnect.DevicesDisconnected;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class  DevicesDisconnectedFormatter :
        SubscriptionFormatter<DevicesDisconnected, Protocol.Client.Dto.ClientBeaconDtos.DevicesDisconnected>
    {
        public  DevicesDisconnectedFormatter()
            : base(ClientMessageId.BEACON_DEVICES_DISCONNECTED, (ushort) SubscriptionEventType.DevicesDisconnected)
        {
        }

        /// <summary>
        /// Only the beacon id is carried, wrapped as the event's DeviceId, and no list of
        /// individual devices is passed to the event.
        /// </summary>
        protected override  DevicesDisconnected CreateEvent(Protocol.Client.Dto.ClientBeaconDtos.DevicesDisconnected dto) =>
            new  DevicesDisconnected(new DeviceId(dto.BeaconId));
    }
}
