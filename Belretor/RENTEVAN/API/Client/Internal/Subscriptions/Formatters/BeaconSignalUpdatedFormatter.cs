/*
 * Builds a BeaconSignalUpdated event from the beacon SignalUpdated DTO, bound to
 * BEACON_SIGNAL_UPDATED and its event type code.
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
    internal class BeaconSignalUpdatedFormatter : SubscriptionFormatter<BeaconSignalUpdated, SignalUpdated>
    {
        public BeaconSignalUpdatedFormatter() 
            : base(ClientMessageId.BEACON_SIGNAL_UPDATED, (ushort) SubscriptionEventType.BeaconSignalUpdated)
        {
        }

        /// <summary>
        /// Beacon and parent ids are both wrapped as DeviceId, so the compiler does not check their
        /// argument order; the signal value passes through unchanged.
        /// </summary>
        protected override BeaconSignalUpdated CreateEvent(SignalUpdated dto) =>
            new BeaconSignalUpdated(new DeviceId(dto.BeaconId), new DeviceId(dto.ParentId), dto.Signal);
    }
}
