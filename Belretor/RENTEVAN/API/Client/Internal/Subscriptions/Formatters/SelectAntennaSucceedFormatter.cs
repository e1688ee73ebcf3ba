/*
 * Turns an antenna-selection success DTO into a SelectAntennaSucceed event. The constructor passes
 * the base formatter the protocol message id and the subscription event number for a successful
 * selection.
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

    internal class SelectAntennaSucceedFormatter : SubscriptionFormatter<SelectAntennaSucceed, ClientDeviceFunctionalityDtos.SelectAntennaSucceed>
    {
        public SelectAntennaSucceedFormatter()
            : base(ClientMessageId.DEVICE_SELECT_ANTENNA_SUCCEED, (ushort)SubscriptionEventType.DeviceSelectAntennaSucceed)
        {
        }

        protected override SelectAntennaSucceed CreateEvent(ClientDeviceFunctionalityDtos.SelectAntennaSucceed dto)
        {
            // The antenna type goes through Enumeration.Cast, matching the sent and failed
            // variants, so a given wire value maps the same way in all three.
            var antennaType = Enumeration.Cast<AntennaType>(dto.AntennaType);

            // The beacon id becomes the DeviceId and the converted antenna type follows it.
            return new SelectAntennaSucceed(new DeviceId(dto.BeaconId), antennaType);
        }
    }
}
