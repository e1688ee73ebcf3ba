/*
 * Request for a device's antenna setting, answered with a GetAntennaResponse; the constructor
 * stores the device id as given, with no Ensure check.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna {
    public class GetAntennaRequest : ApiMessageBase, IOutgoingRequest<GetAntennaResponse> {
        public DeviceId DeviceId { get; }

        internal GetAntennaRequest(DeviceId deviceId, Metadata metadata) : base(metadata) {
            DeviceId = deviceId;
        }
    }
}
