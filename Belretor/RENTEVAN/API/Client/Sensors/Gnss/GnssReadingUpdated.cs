/*
 * Event holding one satellite position fix for a device: latitude, longitude, altitude, a
 * timestamp, optional per-axis error sigmas, optional dilution values and a satellite count.
 * GnssReadingsExtensions combines the sigmas into 2D and 3D error figures.
 */
using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gnss
{
    public class GnssReadingUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public float Latitude { get; }
        public float Longitude { get; }
        public float Altitude { get; }
        public DateTime TimeStamp { get; }
        /// <summary>
        /// The sigmas are nullable. A missing latitude or longitude sigma makes both combined
        /// figures NaN, and a missing altitude sigma also makes the 3D figure NaN.
        /// </summary>
        public float? SigmaLatitudeError { get; }
        public float? SigmaLongitudeError { get; }
        public float? SigmaAltitudeError { get; }
        public float? Hdop { get; }
        public float? Pdop { get; }
        public float? Vdop { get; }
        /// <summary>
        /// The count is a byte, so it runs from 0 to 255.
        /// </summary>
        public byte Satellites { get; }

        public GnssReadingUpdated(
            DeviceId deviceId,
            float latitude,
            float longitude,
            float altitude,
            DateTime timestamp,
            float? sigmaLatitudeError,
            float? sigmaLongitudeError,
            float? sigmaAltitudeError,
            float? hdop,
            float? pdop,
            float? vdop,
            byte satellites
        )
        {
            DeviceId = deviceId;
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
            TimeStamp = timestamp;
            SigmaLatitudeError = sigmaLatitudeError;
            SigmaLongitudeError = sigmaLongitudeError;
            SigmaAltitudeError = sigmaAltitudeError;
            Hdop = hdop;
            Pdop = pdop;
            Vdop = vdop;
            Satellites = satellites;
        }
    }
}
