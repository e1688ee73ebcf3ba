/*
 * Sends a value to a device property at a given priority and maps the reply into a
 * WriteDevicePropertyResponse, using the DEVICE_PROPERTY_WRITE ids.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Protocol.Client;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters.DeviceProperties
{
    class WriteDevicePropertyFormatter : OutgoingRequestFormatter<WriteDevicePropertyRequest, WriteDevicePropertyResponse, Protocol.Client.Dto.ClientDevicePropertyDtos.WriteDevicePropertyRequest, Protocol.Client.Dto.ClientDevicePropertyDtos.WriteDevicePropertyResponse>
    {
        public WriteDevicePropertyFormatter() : base(ClientMessageId.DEVICE_PROPERTY_WRITE_REQUEST, ClientMessageId.DEVICE_PROPERTY_WRITE_RESPONSE)
        {
        }

        protected override Protocol.Client.Dto.ClientDevicePropertyDtos.WriteDevicePropertyRequest CreateDataObjectFromRequest(
            WriteDevicePropertyRequest request)
        {
            // The DTO carries the device id, the property bytes, the priority as a byte and the
            // value, in that constructor order.
            return new Protocol.Client.Dto.ClientDevicePropertyDtos.WriteDevicePropertyRequest(
                request.DeviceId.ToULong(), request.Property.ToByteArray(), (byte)request.Priority, request.Value);
        }

        protected override WriteDevicePropertyResponse CreateResponseFromDataObject(
            Protocol.Client.Dto.ClientDevicePropertyDtos.WriteDevicePropertyResponse dto)
        {
            // The response rebuilds the device and property from the reply rather than from the
            // request. The status passes through a byte cast before becoming the enum, so only its
            // low eight bits survive if it is a wider integer type.
            return new WriteDevicePropertyResponse(new DeviceId(dto.DeviceId), new Belretor.RENTEVAN.Common.Identifiers.Identifier(dto.Property), (WriteDevicePropertyResponse.RequestStatus)(byte)dto.Status);
        }
    }
}
