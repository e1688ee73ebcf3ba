/*
 * Request for one device by id, answered with a Device; its constructor is public and passes the
 * id through Ensure.NotDefault before storing it.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Devices {
    public class GetDevice : ApiMessageBase, IOutgoingRequest<Device> {
        public DeviceId Id { get; }

        public GetDevice(DeviceId id, Metadata metadata)
            : base(metadata) {
            Ensure.NotDefault(id, nameof(id));

            Id = id;
        }
    }
}
