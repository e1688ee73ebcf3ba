/*
 * Request to set a device's network lock byte, with a multicast flag, answered with a
 * RequestResult. The same three values appear again in SetLockSent, SetLockSucceed and
 * SetLockFailed, which take no Metadata.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock {
    public class SetLockRequest : ApiMessageBase, IOutgoingRequest<RequestResult> {
        public DeviceId DeviceId { get; }

        public byte Lock { get; }

        public bool Multicast { get; }
        
        internal SetLockRequest(DeviceId deviceId, byte networkLock, bool multicast, Metadata metadata) : base(metadata) {
            DeviceId = deviceId;
            Lock = networkLock;
            Multicast = multicast;
        }
    }
}
