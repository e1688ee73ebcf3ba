/*
 * Builds a DeviceHeartbeatReported event from the HeartbeatReported DTO, registered under
 * DEVICE_HEARTBEAT_REPORTED with the matching event type code.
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
    internal  class DeviceHeartbeatReportedFormatter :
        SubscriptionFormatter<DeviceHeartbeatReported, HeartbeatReported>
    {
        public  DeviceHeartbeatReportedFormatter()
            : base(ClientMessageId.DEVICE_HEARTBEAT_REPORTED, (ushort)SubscriptionEventType.DeviceHeartbeatReported)
        {
        }

        /// <summary>
        /// The heartbeat status is passed through as received, with no enum cast or conversion, and
        /// the device id is wrapped in a DeviceId.
        /// </summary>
        protected override  DeviceHeartbeatReported CreateEvent(HeartbeatReported dto) =>
            new  DeviceHeartbeatReported(new DeviceId(dto.DeviceId), dto.Status);
        }
}
