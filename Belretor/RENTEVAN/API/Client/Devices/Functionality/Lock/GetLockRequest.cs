/*
 * Request for a device's network lock value, answered with a GetLockResponse; built by
 * ConnectionExtension.GetLock, it stores the device id as given.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock {
    public class GetLockRequest : ApiMessageBase, IOutgoingRequest<GetLockResponse> {
        public DeviceId DeviceId { get; }

        internal GetLockRequest(DeviceId deviceId, Metadata metadata) : base(metadata) {
            DeviceId = deviceId;
        }
    }
}
