/*
 * Turns acceleration DTOs that arrive under one client message id into AccelerationVectorUpdated
 * events. The base constructor receives that message id paired with the
 * DeviceAccelerationVectorUpdated subscription event type, cast to ushort.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Sensors.Acceleration;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class AccelerationVectorUpdatedFormatter : SubscriptionFormatter<AccelerationVectorUpdated, ClientSensorDtos.AccelerationUpdated>
    {
        public AccelerationVectorUpdatedFormatter() : base(ClientMessageId.DEVICE_ACCELERATION_VECTOR_UPDATED, (ushort)SubscriptionEventType.DeviceAccelerationVectorUpdated)
        {
        }

        protected override AccelerationVectorUpdated CreateEvent(ClientSensorDtos.AccelerationUpdated dto)
        {
            // The raw device id is wrapped in DeviceId and the three angles in a Direction in X,
            // Y, Z order; Acceleration passes through unchanged.
            return new AccelerationVectorUpdated(new DeviceId(dto.DeviceId), new Direction
                (dto.AngleX,
                dto.AngleY,
                dto.AngleZ),
                dto.Acceleration);
        }
    }
}
