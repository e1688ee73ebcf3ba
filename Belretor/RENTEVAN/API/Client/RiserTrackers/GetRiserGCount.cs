/*
 * Request carrying a device id and an int threshold, answered by GetRiserGCountResult.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
    public class GetRiserGCount : ApiMessageBase, IOutgoingRequest<GetRiserGCountResult>
    {
        public DeviceId DeviceId { get; }
        public int Threshold { get; }

        internal GetRiserGCount(DeviceId deviceId, int threshold, Metadata metadata) : base(metadata)
        {
            // Only the device id is checked; any int threshold, including zero or a negative
            // value, is stored as given.
            Ensure.NotDefault(deviceId, nameof(deviceId));

            DeviceId = deviceId;
            Threshold = threshold;
        }
    }
}
