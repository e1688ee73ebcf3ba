/*
 * Converts the beacon BatteryUpdated DTO into a BeaconBatteryUpdated event for
 * BEACON_BATTERY_UPDATED; BatteryUpdated resolves to the beacon DTO through the static import of
 * ClientBeaconDtos.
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
    internal class BeaconBatteryUpdatedFormatter : SubscriptionFormatter<BeaconBatteryUpdated, BatteryUpdated>
    {
        public BeaconBatteryUpdatedFormatter() 
            : base(ClientMessageId.BEACON_BATTERY_UPDATED, (ushort) SubscriptionEventType.BeaconBatteryUpdated)
        {
        }

        /// <summary>
        /// The beacon's id becomes the event's DeviceId, and the battery value is passed through as
        /// received.
        /// </summary>
        protected override BeaconBatteryUpdated CreateEvent(BatteryUpdated dto) =>
            new BeaconBatteryUpdated(new DeviceId(dto.BeaconId), dto.Battery);
    }
}
