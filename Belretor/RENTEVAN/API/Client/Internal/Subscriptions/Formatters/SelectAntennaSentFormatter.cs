/*
 * Turns an antenna-selection-sent DTO into a SelectAntennaSent event. The constructor gives the
 * base the protocol message id and the subscription event number for a sent selection.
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

    internal class SelectAntennaSentFormatter : SubscriptionFormatter<SelectAntennaSent, ClientDeviceFunctionalityDtos.SelectAntennaSent>
    {
        public SelectAntennaSentFormatter()
            : base(ClientMessageId.DEVICE_SELECT_ANTENNA_SENT, (ushort)SubscriptionEventType.DeviceSelectAntennaSent)
        {
        }

        protected override SelectAntennaSent CreateEvent(ClientDeviceFunctionalityDtos.SelectAntennaSent dto)
        {
            // The antenna type is converted through Enumeration.Cast, the same helper the failed
            // and succeeded antenna formatters use, so all three map wire values alike.
            var antennaType = Enumeration.Cast<AntennaType>(dto.AntennaType);

            // The beacon id is wrapped as the event's DeviceId.
            return new SelectAntennaSent(new DeviceId(dto.BeaconId), antennaType);
        }
    }
}
