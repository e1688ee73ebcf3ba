/*
 * Request to set a device's riser mode, answered by UpdateRiserModeResult.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
    public class UpdateRiserMode : ApiMessageBase, IOutgoingRequest<UpdateRiserModeResult>
    {
        public DeviceId DeviceId { get; }
        public RiserModes RiserMode { get; }

        internal UpdateRiserMode(DeviceId deviceId, RiserModes mode, Metadata metadata) : base(metadata)
        {
            // The device id must not be default, but the mode is stored unchecked, unlike the
            // status in MessageQueryBuilder, which goes through Ensure.InEnum.
            Ensure.NotDefault(deviceId, nameof(deviceId));

            DeviceId = deviceId;
            RiserMode = mode;
        }
    }
}
