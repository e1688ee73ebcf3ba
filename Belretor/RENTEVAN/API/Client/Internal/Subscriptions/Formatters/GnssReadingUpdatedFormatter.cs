/*
 * Builds a GnssReadingUpdated event from the GnssUpdated sensor DTO for
 * DEVICE_GNSS_READING_UPDATED, and forwards the position fix to the event constructor field by
 * field.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Sensors.Gnss;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;
using Belretor.RENTEVAN.Protocol.Core.Dto;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal  class  GnssReadingUpdatedFormatter :
        SubscriptionFormatter<GnssReadingUpdated, GnssUpdated>
    {
        public GnssReadingUpdatedFormatter()
            : base(ClientMessageId.DEVICE_GNSS_READING_UPDATED, (ushort) SubscriptionEventType.DeviceGnssReadingUpdated)
        {
        }

        /// <summary>
        /// Arguments are positional: latitude, longitude and altitude, then the timestamp converted
        /// with FromDto, the three sigma errors, HDOP, PDOP, VDOP and the satellite count. Where
        /// neighbouring parameters share a type, a reorder would still compile and swap values
        /// silently.
        /// </summary>
        protected override  GnssReadingUpdated CreateEvent(GnssUpdated dto) =>
            new  GnssReadingUpdated(
                (DeviceId) dto.DeviceId,
                dto.Latitude,
                dto.Longitude,
                dto.Altitude,
                dto.TimeStamp.FromDto(),
                dto.SigmaLatitudeError,
                dto.SigmaLongitudeError,
                dto.SigmaAltitudeError,
                dto.Hdop,
                dto.Pdop,
                dto.Vdop,
                dto.Satellites);
    }
}
