/*
 * Request for device usage records, answered with a DeviceUsage array; it carries only its
 * metadata.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Usage {
    public class GetDeviceUsages : ApiMessageBase, IOutgoingRequest<DeviceUsage[]> {
        internal GetDeviceUsages(Metadata metadata) : base(metadata) {}
    }
}
