/*
 * Converts the beacon DevicesDisconnectionFailed DTO into the API event of the same name for
 * BEACON_DEVICES_DISCONNECTION_FAILED; the alias gives the short name to the API type, and the DTO
 * is named by its namespace-qualified path.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons.Disconnect;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientBeaconDtos;
using DevicesDisconnectionFailed = Belretor.RENTEVAN.API.Client.Beacons.Disconnect.DevicesDisconnectionFailed;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal  class DevicesDisconnectionFailedFormatter :
        SubscriptionFormatter<DevicesDisconnectionFailed, Protocol.Client.Dto.ClientBeaconDtos.DevicesDisconnectionFailed>
    {
        public DevicesDisconnectionFailedFormatter()
            : base(ClientMessageId.BEACON_DEVICES_DISCONNECTION_FAILED,
                (ushort) SubscriptionEventType.DevicesDisconnectionFailed)
        {
        }

        /// <summary>
        /// The DTO's Reason code is cast without a range check to the event's nested ResultCode
        /// enum, so unknown codes become undefined values, and the beacon id is wrapped as a
        /// DeviceId.
        /// </summary>
        protected override DevicesDisconnectionFailed CreateEvent(Protocol.Client.Dto.ClientBeaconDtos.DevicesDisconnectionFailed dto) =>
            new DevicesDisconnectionFailed(new DeviceId(dto.BeaconId), (Belretor.RENTEVAN.API.Client.Beacons.Disconnect.DevicesDisconnectionFailed.ResultCode)dto.Reason);
    }
}
