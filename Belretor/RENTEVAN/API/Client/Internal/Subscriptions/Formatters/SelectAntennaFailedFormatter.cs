/*
 * Turns an antenna selection failure DTO into a SelectAntennaFailed event. The constructor hands
 * the base formatter the protocol message id and the subscription event number for this failure.
 * The conversion wraps the beacon id, then converts the antenna type and reason through
 * Enumeration.Cast before building the event.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;

using System.Linq;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna;
    using Belretor.RENTEVAN.API.Common;

    using ClientDeviceFunctionalityDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos;

    internal class SelectAntennaFailedFormatter : SubscriptionFormatter<SelectAntennaFailed, ClientDeviceFunctionalityDtos.SelectAntennaFailed>
    {
        public SelectAntennaFailedFormatter()
            : base(ClientMessageId.DEVICE_SELECT_ANTENNA_FAILED, (ushort)SubscriptionEventType.DeviceSelectAntennaFailed)
        {
        }

        protected override SelectAntennaFailed CreateEvent(ClientDeviceFunctionalityDtos.SelectAntennaFailed dto)
        {
            // The beacon id, not a separate device field, is what identifies the device here.
            var beaconId = new DeviceId(dto.BeaconId);
            // Both enum conversions go through Enumeration.Cast rather than a plain cast, in the
            // same way as the other antenna formatters.
            var antennaType = Enumeration.Cast<AntennaType>(dto.AntennaType);
            var reason = Enumeration.Cast<Devices.Functionality.FailOperationReason>(dto.Reason);

            // Arguments go in the order beacon, antenna type, reason.
            return new SelectAntennaFailed(beaconId, antennaType, reason);
        }
    }
}
