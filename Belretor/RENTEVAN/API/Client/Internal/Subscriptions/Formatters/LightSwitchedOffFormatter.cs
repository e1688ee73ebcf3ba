/*
 * Turns the light Switched DTO into a LightSwitchedOff event for the DEVICE_LIGHT_SWITCHED_OFF
 * message and its event type code.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.Lights;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceLightDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class LightSwitchedOffFormatter : SubscriptionFormatter<LightSwitchedOff, Switched>
    {
        public LightSwitchedOffFormatter()
            : base(ClientMessageId.DEVICE_LIGHT_SWITCHED_OFF, (ushort) SubscriptionEventType.DeviceLightSwitchedOff)
        {
        }

        protected override LightSwitchedOff CreateEvent(Switched dto)
        {
            // The DTO type is named Switched, not SwitchedOff; this formatter always produces
            // LightSwitchedOff, and it passes the light id through with the converted device id.
            return new LightSwitchedOff((DeviceId) dto.DeviceId, dto.LightId);
        }
    }
}
