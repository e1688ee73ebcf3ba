/*
 * Success counterpart to SetLockFailed under ISetDeviceFunctionalitySucceed; it holds the device
 * id, lock byte and multicast flag of the lock change and, unlike the failure, no reason.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock {
    public class SetLockSucceed : ApiMessageBase, ISetDeviceFunctionalitySucceed {
        public DeviceId DeviceId { get; }

        public byte Lock { get; }

        public bool Multicast { get; }

        internal SetLockSucceed(DeviceId deviceId, byte networkLock, bool multicast) {
            DeviceId = deviceId;
            Lock = networkLock;
            Multicast = multicast;
        }
    }
}
