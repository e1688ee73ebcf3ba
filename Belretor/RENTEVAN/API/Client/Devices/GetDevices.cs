/*
 * Request for all devices, answered with a Device array; it carries only its metadata.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices {
    public class GetDevices : ApiMessageBase, IOutgoingRequest<Device[]> {
        internal GetDevices(Metadata metadata)
            : base(metadata) {}
    }
}
