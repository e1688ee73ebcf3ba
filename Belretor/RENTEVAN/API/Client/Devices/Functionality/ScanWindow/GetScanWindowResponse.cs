/*
 * Result of a scan window query: the status and error text go to RequestResult, and the window
 * size is a nullable byte that may be absent.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow {
    public class GetScanWindowResponse : RequestResult {
        internal GetScanWindowResponse(RequestStatus status, byte? windowSize, string errorMessage = null) : base(status, errorMessage) {
            WindowSize = windowSize;
        }

        public byte? WindowSize { get; }
    }
}
