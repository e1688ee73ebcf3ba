/*
 * Turns a light switch-off failure DTO into a LightSwitchOffFailed event. The constructor gives
 * the base formatter the protocol message id and the subscription event number for this kind of
 * message.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Devices.Lights;
    using Belretor.RENTEVAN.API.Common;

    using ClientDeviceLightDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceLightDtos;

    internal class LightSwitchOffFailedFormatter : SubscriptionFormatter<LightSwitchOffFailed, ClientDeviceLightDtos.SwitchFailed>
    {
        public LightSwitchOffFailedFormatter()
            : base(ClientMessageId.DEVICE_LIGHT_SWITCH_OFF_FAILED, (ushort)SubscriptionEventType.DeviceLightSwitchOffFailed)
        {
        }

        protected override LightSwitchOffFailed CreateEvent(ClientDeviceLightDtos.SwitchFailed dto)
        {
            // The reason is a plain numeric cast, so a wire value with no matching member becomes
            // an unnamed enum value rather than an error.
            return new LightSwitchOffFailed(new DeviceId(dto.DeviceId), dto.LightId, (Devices.Lights.LightSwitchFailedReason)dto.Reason);
        }
    }
}
