/*
 * Request for a device's scan window size, answered with a GetScanWindowResponse; unlike
 * SetScanWindow, its constructor stores the device id with no Ensure check.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow {
    public class GetScanWindowRequest : ApiMessageBase, IOutgoingRequest<GetScanWindowResponse> {
        public DeviceId DeviceId { get; }

        internal GetScanWindowRequest(DeviceId deviceId, Metadata metadata) : base(metadata) {
            DeviceId = deviceId;
        }
    }
}
