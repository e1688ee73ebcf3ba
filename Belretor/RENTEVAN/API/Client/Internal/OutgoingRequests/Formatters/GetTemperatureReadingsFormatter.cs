/*
 * Maps the reply to a request for all temperature readings into an array of API TemperatureReading
 * objects, with the DEVICE_TEMPERATURE_READING_GET_ALL id paired to its completed id. Only the
 * reply side is overridden.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Client.Sensors.Temperature;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;
using static Belretor.RENTEVAN.Protocol.Core.Dto.Extensions;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.API.Common;
using System.Linq;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class GetTemperatureReadingsFormatter : OutgoingRequestFormatter<GetTemperatureReadings, RENTEVAN.API.Client.Sensors.Temperature.TemperatureReading[], GetTemperatureAllCompleted>
    {
        public GetTemperatureReadingsFormatter() : base(ClientMessageId.DEVICE_TEMPERATURE_READING_GET_ALL, ClientMessageId.DEVICE_TEMPERATURE_READING_GET_ALL_COMPLETED)
        {   
        }

        protected override RENTEVAN.API.Client.Sensors.Temperature.TemperatureReading[] CreateResponseFromDataObject(GetTemperatureAllCompleted dto)
        {
            // Each entry converts as in the single-reading formatter, and a null
            // TemperatureReadings list yields an empty array, so a non-null reply never gives
            // null.
            return dto.TemperatureReadings?.Select((tr) => new RENTEVAN.API.Client.Sensors.Temperature.TemperatureReading((DeviceId)tr.DeviceId, tr.Temperature, tr.Updated.FromDto())).ToArray() ?? Array.Empty<RENTEVAN.API.Client.Sensors.Temperature.TemperatureReading>();
        }
    }
}
