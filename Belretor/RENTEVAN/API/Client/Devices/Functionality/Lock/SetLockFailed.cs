/*
 * Failure notice for a lock change under ISetDeviceFunctionalityFailed. It repeats the device id,
 * lock byte and multicast flag that a SetLockRequest carries and adds a FailOperationReason, so it
 * holds the request's values plus the reason.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock {
    public class SetLockFailed : ApiMessageBase, ISetDeviceFunctionalityFailed {
        public DeviceId DeviceId { get; }

        public byte Lock { get; }

        public bool Multicast { get; }

        public FailOperationReason Reason { get; }

        internal SetLockFailed(DeviceId deviceId, byte networkLock, bool multicast, FailOperationReason reason) {
            DeviceId = deviceId;
            Lock = networkLock;
            Multicast = multicast;
            Reason = reason;
        }
    }
}
