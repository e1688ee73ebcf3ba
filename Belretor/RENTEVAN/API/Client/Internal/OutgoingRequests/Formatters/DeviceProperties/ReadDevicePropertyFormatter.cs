/*
 * Asks for a device property to be read at a given priority and maps the reply into a
 * ReadDevicePropertyResponse, bound to the DEVICE_PROPERTY_READ ids.
 */
using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters.DeviceProperties
{
    class ReadDevicePropertyFormatter : OutgoingRequestFormatter<ReadDevicePropertyRequest, ReadDevicePropertyResponse, Protocol.Client.Dto.ClientDevicePropertyDtos.ReadDevicePropertyRequest, Protocol.Client.Dto.ClientDevicePropertyDtos.ReadDevicePropertyResponse>
    {
        public ReadDevicePropertyFormatter() : base(Protocol.Client.Protocol.ClientMessageId.DEVICE_PROPERTY_READ_REQUEST, Protocol.Client.Protocol.ClientMessageId.DEVICE_PROPERTY_READ_RESPONSE)
        {
        }

        protected override Protocol.Client.Dto.ClientDevicePropertyDtos.ReadDevicePropertyRequest CreateDataObjectFromRequest(
            ReadDevicePropertyRequest request)
        {
            // Priority is narrowed to a single byte for the wire, and the property identifier is
            // sent as a byte array beside the ulong device id.
            return new Protocol.Client.Dto.ClientDevicePropertyDtos.ReadDevicePropertyRequest(
                request.DeviceId.ToULong(), request.Property.ToByteArray(), (byte)request.Priority);
        }

        protected override ReadDevicePropertyResponse CreateResponseFromDataObject(
            Protocol.Client.Dto.ClientDevicePropertyDtos.ReadDevicePropertyResponse dto)
        {
            // The reply contributes only its status; no value comes back in this response, unlike
            // the get formatter.
            return new ReadDevicePropertyResponse((ReadDevicePropertyResponse.RequestStatus)dto.Status);
        }
    }
}
