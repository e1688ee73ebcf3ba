/*
 * Request with no argument besides metadata; the reply is an array of TemperatureReading values.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Temperature
{
    public class GetTemperatureReadings : ApiMessageBase, IOutgoingRequest<TemperatureReading[]>
    {
        internal GetTemperatureReadings(Metadata metadata) : base(metadata)
        {
        }
    }
}
