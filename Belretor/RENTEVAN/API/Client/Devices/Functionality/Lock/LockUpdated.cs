/*
 * Event carrying a device's network lock byte; unlike the request messages it is created without
 * Metadata, and only this assembly can construct it.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock {
    public class LockUpdated : ApiMessageBase, IEvent {
        public DeviceId DeviceId { get; }

        public byte Lock { get; }

        internal LockUpdated(DeviceId deviceId, byte networkLock) {
            DeviceId = deviceId;
            Lock = networkLock;
        }
    }
}
