/*
 * Request with no argument besides metadata; the reply is an array of HumidityReading values.
 */
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Humidity
{
    public class GetHumidityReadings : ApiMessageBase, IOutgoingRequest<HumidityReading[]>
    {
        internal GetHumidityReadings(Metadata metadata) : base(metadata)
        {
        }
    }
}
