/*
 * Requests one named property of a device and maps the reply into a GetDevicePropertyResponse,
 * using the DEVICE_PROPERTY_GET ids.
 */
using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters.DeviceProperties
{
    class GetDevicePropertyFormatter : OutgoingRequestFormatter<GetDevicePropertyRequest, GetDevicePropertyResponse, Protocol.Client.Dto.ClientDevicePropertyDtos.GetDevicePropertyRequest, Protocol.Client.Dto.ClientDevicePropertyDtos.GetDevicePropertyResponse>
    {
        public GetDevicePropertyFormatter() : base(Protocol.Client.Protocol.ClientMessageId.DEVICE_PROPERTY_GET_REQUEST, Protocol.Client.Protocol.ClientMessageId.DEVICE_PROPERTY_GET_RESPONSE)
        {
        }

        protected override Protocol.Client.Dto.ClientDevicePropertyDtos.GetDevicePropertyRequest CreateDataObjectFromRequest(
            GetDevicePropertyRequest request)
        {
            // The property identifier is sent as a byte array alongside the device's ulong
            // identifier.
            return new Protocol.Client.Dto.ClientDevicePropertyDtos.GetDevicePropertyRequest(
                request.DeviceId.ToULong(), request.Property.ToByteArray());
        }

        protected override GetDevicePropertyResponse CreateResponseFromDataObject(
            Protocol.Client.Dto.ClientDevicePropertyDtos.GetDevicePropertyResponse dto)
        {
            int status = dto.Status;
            // Only status 0 builds a DeviceProperty from the reply's device, property and value;
            // any other status, such as 1, yields a null property, so callers must check the
            // status before using the property.
            DeviceProperty property = status == 0
                ? new DeviceProperty(new DeviceId(dto.DeviceId), new Belretor.RENTEVAN.Common.Identifiers.Identifier(dto.Property), dto.Value)
                : null;

            // The int status is cast to the response enum without validation.
            return new GetDevicePropertyResponse((GetDevicePropertyResponse.RequestStatus)status, property);
        }
    }
}
