/*
 * Turns a model-number-updated DTO into a ModelNumberUpdated event. The base constructor receives
 * the protocol message id and the subscription event number for this message kind.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Belretor.RENTEVAN.API.Client.ModelNumber;
    using ClientModelNumberDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientModelNumberDtos;

    internal class ModelNumberUpdatedFormatter : SubscriptionFormatter<ModelNumberUpdated, ClientModelNumberDtos.ModelNumberUpdated>
    {
        public ModelNumberUpdatedFormatter()
            : base(ClientMessageId.MODEL_NUMBER_UPDATED, (ushort)SubscriptionEventType.ModelNumberUpdated)
        {
        }

        protected override ModelNumberUpdated CreateEvent(ClientModelNumberDtos.ModelNumberUpdated dto)
        {
            // The model number is passed through unchanged. Only the raw device id gains a
            // DeviceId wrapper.
            return new ModelNumberUpdated(new DeviceId(dto.DeviceId), dto.ModelNumber);
        }
    }
}
