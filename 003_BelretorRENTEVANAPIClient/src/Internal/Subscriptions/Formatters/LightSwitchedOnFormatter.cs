using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Protocol.Client.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    using Devices.Lights;
    using Belretor.RENTEVAN.API.Common;

    using ClientDeviceLightDtos = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceLightDtos;

    /// <summary>
    /// Maps one beacon light-switched-on message to a LightSwitchedOn event. The base constructor
    /// pairs the public event code with the wire message type, so both must name the same event.
    /// </summary>
    internal class LightSwitchedOnFormatter : SubscriptionFormatter<LightSwitchedOn, ClientDeviceLightDtos.Switched>
    {
        public LightSwitchedOnFormatter()
            : base((ushort)BeaconEvent.LIGHT_SWITCHEDON, (ushort)AapMessageType.LightSwitchedOn)
        {
        }

        protected override LightSwitchedOn CreateEvent(ClientDeviceLightDtos.Switched dto)
        {
            // Device and light ids pass through unchanged.
            return new LightSwitchedOn(dto.DeviceId, dto.LightId);
        }
    }
}
