/*
 * Combines a reading's per-axis sigma errors into one radius by root-sum-of-squares and scales it
 * by a factor the caller gives; the result is NaN whenever a needed sigma is null.
 */
using System;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gnss
{
    public static class GnssReadingsExtensions
    {
        public static float GetSigma2D(this GnssReadingUpdated reading, float sigmaValue)
        {
            if (!reading.SigmaLatitudeError.HasValue || !reading.SigmaLongitudeError.HasValue)
            {
                return float.NaN;
            }

            var latSquare = Math.Pow(reading.SigmaLatitudeError.Value, 2);
            var lonSquare = Math.Pow(reading.SigmaLongitudeError.Value, 2);

            // Example: sigmas 3 and 4 with sigmaValue 2 give sqrt(9 + 16) * 2 = 10.
            return (float)(Math.Sqrt(latSquare + lonSquare) * sigmaValue);
        }

        public static float GetSigma3D(this GnssReadingUpdated reading, float sigmaValue)
        {
            if (!reading.SigmaLatitudeError.HasValue || !reading.SigmaLongitudeError.HasValue || !reading.SigmaAltitudeError.HasValue)
            {
                return float.NaN;
            }

            var latSquare = Math.Pow(reading.SigmaLatitudeError.Value, 2);
            var lonSquare = Math.Pow(reading.SigmaLongitudeError.Value, 2);
            var altSquare = Math.Pow(reading.SigmaAltitudeError.Value, 2);

            // Example: sigmas 2, 3 and 6 give sqrt(4 + 9 + 36) = 7 before scaling; the math runs
            // in double and is cast back to float.
            return (float)(Math.Sqrt(latSquare + lonSquare + altSquare) * sigmaValue);
        }
    }
}
