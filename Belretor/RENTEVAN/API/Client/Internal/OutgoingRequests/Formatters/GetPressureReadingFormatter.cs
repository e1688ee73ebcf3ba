/*
 * Handles a single pressure-reading request. The request's device id goes out as a ulong in a
 * GetPressure DTO under DEVICE_PRESSURE_READING_GET. The GetPressureCompleted reply comes back as
 * an API PressureReading, or as null when the reply holds no reading.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Client.Sensors.Pressure;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientSensorDtos;
using static Belretor.RENTEVAN.Protocol.Core.Dto.Extensions;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class GetPressureReadingFormatter : OutgoingRequestFormatter<GetPressureReading, RENTEVAN.API.Client.Sensors.Pressure.PressureReading, GetPressure, GetPressureCompleted>
    {
        public GetPressureReadingFormatter() : base(ClientMessageId.DEVICE_PRESSURE_READING_GET, ClientMessageId.DEVICE_PRESSURE_READING_GET_COMPLETED)
        {   
        }

        protected override GetPressure CreateDataObjectFromRequest(GetPressureReading request)
        {
            return new GetPressure(request.DeviceId.ToULong());
        }
        protected override RENTEVAN.API.Client.Sensors.Pressure.PressureReading CreateResponseFromDataObject(GetPressureCompleted dto)
        {
            if (dto.PressureReading == null)
                return null;

            // The device id is built with DeviceId's explicit conversion, and the Updated
            // timestamp is converted with FromDto without a null check.
            return new RENTEVAN.API.Client.Sensors.Pressure.PressureReading((DeviceId)dto.PressureReading.DeviceId, dto.PressureReading.Pressure, dto.PressureReading.Updated.FromDto());
        }
    }
}
