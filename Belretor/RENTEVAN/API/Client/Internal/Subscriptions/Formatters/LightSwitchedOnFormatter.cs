/*
 * Turns a light switched-on DTO into a LightSwitchedOn event. The base constructor receives the
 * protocol message id and the subscription event number for this kind of message.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Devices.Lights;
    using Belretor.RENTEVAN.API.Common;

    using ClientDeviceLightDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceLightDtos;

    internal class LightSwitchedOnFormatter : SubscriptionFormatter<LightSwitchedOn, ClientDeviceLightDtos.Switched>
    {
        public LightSwitchedOnFormatter()
            : base(ClientMessageId.DEVICE_LIGHT_SWITCHED_ON, (ushort)SubscriptionEventType.DeviceLightSwitchedOn)
        {
        }

        protected override LightSwitchedOn CreateEvent(ClientDeviceLightDtos.Switched dto)
        {
            // Only the device id is wrapped. The light id passes through unchanged, and unlike the
            // failure events there is no reason to cast.
            return new LightSwitchedOn(new DeviceId(dto.DeviceId), dto.LightId);
        }
    }
}
