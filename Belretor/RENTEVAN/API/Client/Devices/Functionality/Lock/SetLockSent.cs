/*
 * Marks a lock change as sent under ISetDeviceFunctionalitySent; it carries the same device id,
 * lock byte and multicast flag as SetLockRequest, but no metadata and no reason.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock {
    public class SetLockSent : ApiMessageBase, ISetDeviceFunctionalitySent {
        public DeviceId DeviceId { get; }

        public byte Lock { get; }

        public bool Multicast { get; }

        internal SetLockSent(DeviceId deviceId, byte networkLock, bool multicast) {
            DeviceId = deviceId;
            Lock = networkLock;
            Multicast = multicast;
        }
    }
}
