/*
 * Result of a lock query: the status and error text go to RequestResult, and the lock byte is
 * nullable, so a response may carry no value.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock {
    public class GetLockResponse : RequestResult {
        internal GetLockResponse(RequestStatus status, byte? networkLock, string errorMessage = null)
            : base(status, errorMessage) {
            Lock = networkLock;
        }

        public byte? Lock { get; }
    }
}
