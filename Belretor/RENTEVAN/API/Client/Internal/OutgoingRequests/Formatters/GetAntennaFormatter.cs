/*
 * Builds the device-functionality query for a device's antenna and turns the generic functionality
 * reply into a GetAntennaResponse. It sends the same message ids as GetLockFormatter, so the
 * functionality id placed in the request is what selects the antenna.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.Functionality;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{

    internal class GetAntennaFormatter : OutgoingRequestFormatter<GetAntennaRequest, GetAntennaResponse, GetDeviceFunctionality, GetDeviceFunctionalityResponse>
    {

        public GetAntennaFormatter() : base(
            ClientMessageId.DEVICE_GET_FUNCTIONALITY, 
            ClientMessageId.DEVICE_GET_FUNCTIONALITY_COMPLETED)
        {
        }

        protected override GetDeviceFunctionality CreateDataObjectFromRequest(GetAntennaRequest request)
        {
            // The Antenna member of DeviceFunctionality, taken as an int, is the value the
            // protocol DTO carries.
            var functionalityId = (int) DeviceFunctionality.Antenna;
            return new GetDeviceFunctionality(request.DeviceId.ToULong(), functionalityId);
        }

        protected override GetAntennaResponse CreateResponseFromDataObject(GetDeviceFunctionalityResponse dto)
        {
            // A reply without a Value gives a null antenna type rather than a cast default. The
            // status goes through Enumeration.Cast, and the error message is always null from this
            // mapping.
            return new GetAntennaResponse(
                status: Enumeration.Cast<RequestResult.RequestStatus>(dto.RequestStatus),
                antennaType: dto.Value.HasValue ?Enumeration.Cast<AntennaType>(dto.Value) : (AntennaType?)null,
                errorMessage: null);
        }
    }

}
