/*
 * Turns a noise-level sensor DTO into a NoiseLevelReadingUpdated event. The constructor gives the
 * base formatter the protocol message id and the subscription event number that match this
 * reading.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.Sensors.NoiseLevel;
    using Belretor.RENTEVAN.API.Common;

    using ClientSensorDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;

    internal class NoiseLevelReadingUpdatedFormatter : SubscriptionFormatter<NoiseLevelReadingUpdated, ClientSensorDtos.NoiseLevelUpdated>
    {
        public NoiseLevelReadingUpdatedFormatter()
            : base(ClientMessageId.DEVICE_NOISE_LEVEL_READING_UPDATED, (ushort)SubscriptionEventType.DeviceNoiseLevelReadingUpdated)
        {
        }

        protected override NoiseLevelReadingUpdated CreateEvent(ClientSensorDtos.NoiseLevelUpdated dto)
        {
            // The noise level goes into the event just as the DTO carries it, with no scaling or
            // range check.
            return new NoiseLevelReadingUpdated(new DeviceId(dto.DeviceId), dto.NoiseLevel);
        }
    }
}
