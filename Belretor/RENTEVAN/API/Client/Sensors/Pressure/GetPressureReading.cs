/*
 * Request for one device's pressure reading. The constructor is internal, so callers reach it
 * through the connection extension.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Sensors.Pressure
{
    public class GetPressureReading : ApiMessageBase, IOutgoingRequest<PressureReading>
    {
        public DeviceId DeviceId { get; }

        internal GetPressureReading(DeviceId deviceId, Metadata metadata) : base(metadata)
        {
            // A default device id is rejected before the message exists.
            Ensure.NotDefault(deviceId, nameof(deviceId));

            DeviceId = deviceId;
        }
    }
}
