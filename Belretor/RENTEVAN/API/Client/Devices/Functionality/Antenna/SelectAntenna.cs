/*
 * Request to select the given antenna type on a device, answered with a RequestResult; built by
 * ConnectionExtension.SelectAntenna, it stores both values as given without validation.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna {
    public class SelectAntenna : ApiMessageBase, IOutgoingRequest<RequestResult> {
        public DeviceId DeviceId { get; }

        public AntennaType AntennaType { get; }

        internal SelectAntenna(DeviceId deviceId, AntennaType antennaType, Metadata metadata) : base(metadata) {
            DeviceId = deviceId;
            AntennaType = antennaType;
        }
    }
}
