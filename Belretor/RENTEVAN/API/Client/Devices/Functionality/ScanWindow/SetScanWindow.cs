/*
 * Request to set a beacon's scan window size, answered with a RequestResult; the constructor
 * checks both arguments before storing either.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow {
    public class SetScanWindow : ApiMessageBase, IOutgoingRequest<RequestResult> {
        public DeviceId BeaconId { get; }
        public byte WindowSize { get; }

        internal SetScanWindow(DeviceId beaconId, byte windowSize, Metadata metadata) : base(metadata) {
            Ensure.NotDefault(beaconId, nameof(beaconId));
            // The byte is widened to int for the check, and the bounds are inclusive, so 5 and 95
            // pass while 4 and 96 are rejected.
            Ensure.InclusiveBetween<int>(windowSize, 5, 95, nameof(windowSize));

            BeaconId = beaconId;
            WindowSize = windowSize;
        }
    }
}
