/*
 * Request with no argument besides metadata; the reply is an array of PressureReading values.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Pressure
{
    public class GetPressureReadings : ApiMessageBase, IOutgoingRequest<PressureReading[]>
    {
        internal GetPressureReadings(Metadata metadata) : base(metadata)
        {
        }
    }
}
