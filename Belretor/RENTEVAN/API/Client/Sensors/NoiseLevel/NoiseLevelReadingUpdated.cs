/*
 * Event pushing a device's noise level as a byte, so values are confined to 0–255. It carries no
 * timestamp.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Sensors.NoiseLevel
{
    public class NoiseLevelReadingUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public byte NoiseLevel { get; }

        internal NoiseLevelReadingUpdated(DeviceId deviceId, byte noiseLevel)
        {
            DeviceId = deviceId;
            NoiseLevel = noiseLevel;
        }
    }
}
