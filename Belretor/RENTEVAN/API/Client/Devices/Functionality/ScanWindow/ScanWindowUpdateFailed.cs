/*
 * Failure notice for a scan window change under ISetDeviceFunctionalityFailed. It holds the device
 * id, the window size and a FailOperationReason, and it is created without Metadata.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow {
    public class ScanWindowUpdateFailed : ApiMessageBase, ISetDeviceFunctionalityFailed {
        public DeviceId Id { get; }

        public byte WindowSize { get; }

        public FailOperationReason Reason { get; }

        internal ScanWindowUpdateFailed(DeviceId id, byte windowSize, FailOperationReason reason) {
            Id = id;
            WindowSize = windowSize;
            Reason = reason;
        }
    }
}
