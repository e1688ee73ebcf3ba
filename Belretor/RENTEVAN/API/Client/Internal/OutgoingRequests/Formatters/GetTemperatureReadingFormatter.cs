/*
 * Handles a single temperature-reading request. The device id goes out as a ulong in a
 * GetTemperature DTO under DEVICE_TEMPERATURE_READING_GET. The GetTemperatureCompleted reply is
 * unpacked into an API TemperatureReading.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Client.Sensors.Temperature;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;
using static Belretor.RENTEVAN.Protocol.Core.Dto.Extensions;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class GetTemperatureReadingFormatter : OutgoingRequestFormatter<GetTemperatureReading, RENTEVAN.API.Client.Sensors.Temperature.TemperatureReading, GetTemperature, GetTemperatureCompleted>
    {
        public GetTemperatureReadingFormatter() : base(ClientMessageId.DEVICE_TEMPERATURE_READING_GET, ClientMessageId.DEVICE_TEMPERATURE_READING_GET_COMPLETED)
        {   
        }

        protected override GetTemperature CreateDataObjectFromRequest(GetTemperatureReading request)
        {
            return new GetTemperature(request.DeviceId.ToULong());
        }
        protected override RENTEVAN.API.Client.Sensors.Temperature.TemperatureReading CreateResponseFromDataObject(GetTemperatureCompleted dto)
        {
            // A reply with no reading maps to null, so callers must check the result before they
            // use it.
            if (dto.TemperatureReading == null)
                return null;

            // DeviceId comes from an explicit conversion of the protocol id, and the Updated
            // timestamp is converted with FromDto without a null check.
            return new RENTEVAN.API.Client.Sensors.Temperature.TemperatureReading((DeviceId)dto.TemperatureReading.DeviceId, dto.TemperatureReading.Temperature, dto.TemperatureReading.Updated.FromDto());
        }
    }
}
