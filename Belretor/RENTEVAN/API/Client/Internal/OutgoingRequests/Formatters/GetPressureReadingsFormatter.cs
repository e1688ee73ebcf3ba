/*
 * Maps the reply to a request for every pressure reading into an array of API PressureReading
 * objects, with the DEVICE_PRESSURE_READING_GET_ALL id paired to its completed id. No request-side
 * conversion is overridden here.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Client.Sensors.Pressure;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;
using static Belretor.RENTEVAN.Protocol.Core.Dto.Extensions;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.API.Common;
using System.Linq;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class GetPressureReadingsFormatter : OutgoingRequestFormatter<GetPressureReadings, RENTEVAN.API.Client.Sensors.Pressure.PressureReading[], GetPressureAllCompleted>
    {
        public GetPressureReadingsFormatter() : base(ClientMessageId.DEVICE_PRESSURE_READING_GET_ALL, ClientMessageId.DEVICE_PRESSURE_READING_GET_ALL_COMPLETED)
        {   
        }

        protected override RENTEVAN.API.Client.Sensors.Pressure.PressureReading[] CreateResponseFromDataObject(GetPressureAllCompleted dto)
        {
            // Each entry is built as in the single-reading formatter, and a null PressureReadings
            // list gives an empty array rather than null.
            return dto.PressureReadings?.Select((pr) => new RENTEVAN.API.Client.Sensors.Pressure.PressureReading((DeviceId)pr.DeviceId, pr.Pressure, pr.Updated.FromDto())).ToArray() ?? Array.Empty<RENTEVAN.API.Client.Sensors.Pressure.PressureReading>();
        }
    }
}
