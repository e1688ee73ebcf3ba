/*
 * Request for the devices matching a DeviceQuery, answered with a Device array; the constructor
 * passes the query through Ensure.NotNull before storing it.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Devices {
    public class FindDevices : ApiMessageBase, IOutgoingRequest<Device[]> {
        public DeviceQuery Query { get; }

        internal FindDevices(DeviceQuery query, Metadata metadata)
            : base(metadata) {
            Ensure.NotNull(query, nameof(query));

            Query = query;
        }
    }
}
