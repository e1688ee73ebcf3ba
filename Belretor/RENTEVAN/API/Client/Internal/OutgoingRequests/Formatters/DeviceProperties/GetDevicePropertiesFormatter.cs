/*
 * Requests every property of one device and maps the reply into a GetDevicePropertiesResponse,
 * bound to the DEVICE_PROPERTIES_GET request and response ids.
 */
using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using System.Linq;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters.DeviceProperties
{
    class GetDevicePropertiesFormatter : OutgoingRequestFormatter<GetDevicePropertiesRequest, GetDevicePropertiesResponse, Protocol.Client.Dto.ClientDevicePropertyDtos.GetDevicePropertiesRequest, Protocol.Client.Dto.ClientDevicePropertyDtos.GetDevicePropertiesResponse>
    {
        public GetDevicePropertiesFormatter() : base(Protocol.Client.Protocol.ClientMessageId.DEVICE_PROPERTIES_GET_REQUEST, Protocol.Client.Protocol.ClientMessageId.DEVICE_PROPERTIES_GET_RESPONSE)
        {
        }

        protected override Protocol.Client.Dto.ClientDevicePropertyDtos.GetDevicePropertiesRequest CreateDataObjectFromRequest(
            GetDevicePropertiesRequest request)
        {
            // Only the device's ulong identifier is sent; no property list is named.
            return new Protocol.Client.Dto.ClientDevicePropertyDtos.GetDevicePropertiesRequest(request.DeviceId.ToULong());
        }

        protected override GetDevicePropertiesResponse CreateResponseFromDataObject(
            Protocol.Client.Dto.ClientDevicePropertyDtos.GetDevicePropertiesResponse dto)
        {
            int status = dto.Status;
            // Each entry is tagged with the reply's top-level DeviceId and an Identifier built
            // from its raw property. A null list leaves properties null instead of empty, unlike
            // the alarm formatters.
            var properties = dto.Properties?.Select(p =>
                new DeviceProperty(new DeviceId(dto.DeviceId), new Belretor.RENTEVAN.Common.Identifiers.Identifier(p.Property), p.Value)).ToArray();

            // The int status is cast to the enum unchecked, and the properties are passed whatever
            // the status is.
            return new GetDevicePropertiesResponse((GetDevicePropertiesResponse.RequestStatus) status, properties);
        }
    }
}
