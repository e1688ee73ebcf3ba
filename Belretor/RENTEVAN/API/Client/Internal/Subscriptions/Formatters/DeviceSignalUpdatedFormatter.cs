/*
 * Converts the device SignalUpdated DTO into a DeviceSignalUpdated event for
 * DEVICE_SIGNAL_UPDATED, and passes the event type code to the base formatter.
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
    internal class DeviceSignalUpdatedFormatter : SubscriptionFormatter<DeviceSignalUpdated, SignalUpdated>
    {
        public DeviceSignalUpdatedFormatter()
            : base(ClientMessageId.DEVICE_SIGNAL_UPDATED, (ushort) SubscriptionEventType.DeviceSignalUpdated)
        {
        }

        /// <summary>
        /// Channel is cast without a check to SignalChannel, device and parent ids are both wrapped
        /// as DeviceId, and the signal value passes through.
        /// </summary>
        protected override DeviceSignalUpdated CreateEvent(SignalUpdated dto) =>
            new DeviceSignalUpdated(new DeviceId(dto.DeviceId), new DeviceId(dto.ParentId), dto.Signal, (SignalChannel) dto.Channel);
    }
}
