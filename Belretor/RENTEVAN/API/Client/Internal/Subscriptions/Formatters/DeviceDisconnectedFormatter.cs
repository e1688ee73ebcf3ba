/*
 * Converts the device Disconnected DTO into a DeviceDisconnected event for the DEVICE_DISCONNECTED
 * message and its event type code.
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
    internal class DeviceDisconnectedFormatter : SubscriptionFormatter<DeviceDisconnected, Disconnected>
    {
        public DeviceDisconnectedFormatter()
            : base(ClientMessageId.DEVICE_DISCONNECTED, (ushort) SubscriptionEventType.DeviceDisconnected)
        {
        }

        protected override DeviceDisconnected CreateEvent(Disconnected dto)
        {
            // The device id reaches DeviceId through an explicit conversion here, rather than the
            // new DeviceId used in DeviceConnectedFormatter.
            return new DeviceDisconnected((DeviceId) dto.DeviceId);
        }
    }
}
