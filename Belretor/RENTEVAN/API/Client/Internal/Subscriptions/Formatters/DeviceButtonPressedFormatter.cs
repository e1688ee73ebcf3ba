/*
 * Turns the button Pressed DTO into a DeviceButtonPressed event, bound to DEVICE_BUTTON_PRESSED
 * and the DeviceButtonPressed event type through the base constructor.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.Buttons;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceButtonDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class DeviceButtonPressedFormatter: SubscriptionFormatter<DeviceButtonPressed, Pressed>
    {
        public DeviceButtonPressedFormatter()
            : base(ClientMessageId.DEVICE_BUTTON_PRESSED, (ushort) SubscriptionEventType.DeviceButtonPressed)
        {
        }

        protected override DeviceButtonPressed CreateEvent(Pressed dto)
        {
            // Both ids pass through: the device id is wrapped in a DeviceId, and the button id is
            // handed over as received.
            return new DeviceButtonPressed(new DeviceId(dto.DeviceId), dto.ButtonId);
        }
    }
}
