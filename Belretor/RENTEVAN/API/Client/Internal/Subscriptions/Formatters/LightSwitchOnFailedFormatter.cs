/*
 * Turns a light switch-on failure DTO into a LightSwitchOnFailed event. It reads the same
 * SwitchFailed DTO type as the switch-off formatter, and only the message id and event number
 * passed to the base tell the two apart.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Devices.Lights;
    using Belretor.RENTEVAN.API.Common;

    using ClientDeviceLightDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceLightDtos;

    internal class LightSwitchOnFailedFormatter : SubscriptionFormatter<LightSwitchOnFailed, ClientDeviceLightDtos.SwitchFailed>
    {
        public LightSwitchOnFailedFormatter()
            : base(ClientMessageId.DEVICE_LIGHT_SWITCH_ON_FAILED, (ushort)SubscriptionEventType.DeviceLightSwitchOnFailed)
        {
        }

        protected override LightSwitchOnFailed CreateEvent(ClientDeviceLightDtos.SwitchFailed dto)
        {
            // The reason is cast by number with no range check, the same as in the switch-off
            // case.
            return new LightSwitchOnFailed(new DeviceId(dto.DeviceId), dto.LightId, (Devices.Lights.LightSwitchFailedReason)dto.Reason);
        }
    }
}
