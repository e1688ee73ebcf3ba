/*
 * Event reporting a Hall-effect sensor's state: whether a magnet is sensed, an interrupt count,
 * and LastChanged held as a TimeSpan rather than a DateTime.
 */
using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Sensors.HallEffect
{
    public class HallEffectStatusUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public bool MagnetSensed { get; }
        /// <summary>
        /// Stored as a byte, so the count is confined to 0–255.
        /// </summary>
        public byte InterruptCount { get; }
        public TimeSpan LastChanged { get; }

        internal HallEffectStatusUpdated(DeviceId deviceId, bool magnetSensed, byte interruptCount, TimeSpan lastChanged)
        {
            DeviceId = deviceId;
            MagnetSensed = magnetSensed;
            InterruptCount = interruptCount;
            LastChanged = lastChanged;
        }
    }
}
