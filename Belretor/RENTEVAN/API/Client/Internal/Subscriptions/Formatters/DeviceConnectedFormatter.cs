/*
 * Maps the device Connected DTO to a DeviceConnected event for DEVICE_CONNECTED; the static import
 * of ClientDeviceDtos makes Connected mean the device DTO here.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class DeviceConnectedFormatter : SubscriptionFormatter<DeviceConnected, Connected>
    {
        public DeviceConnectedFormatter() 
            : base(ClientMessageId.DEVICE_CONNECTED, (ushort) SubscriptionEventType.DeviceConnected)
        {
        }

        protected override DeviceConnected CreateEvent(Connected dto)
        {
            // Device, parent and gateway ids are each wrapped; since all become DeviceId, the
            // compiler cannot catch a change in their order.
            return new DeviceConnected(new DeviceId(dto.DeviceId), new DeviceId(dto.ParentId), new DeviceId(dto.GatewayId));
        }
    }
}
