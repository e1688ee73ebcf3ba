/*
 * Request for one device's usage record, answered with a DeviceUsage; its constructor is public
 * and passes the device id through Ensure.NotDefault.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Devices.Usage {
    public class GetDeviceUsage : ApiMessageBase, IOutgoingRequest<DeviceUsage> {
        public DeviceId DeviceId { get; }
        

        public GetDeviceUsage(DeviceId deviceId, Metadata metadata) : base(metadata) {
            Ensure.NotDefault(deviceId, nameof(deviceId));

            DeviceId = deviceId;
        }
    }
}
