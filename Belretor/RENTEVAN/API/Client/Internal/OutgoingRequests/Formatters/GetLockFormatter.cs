/*
 * Builds the device-functionality query for a device's lock and maps the generic functionality
 * reply to a GetLockResponse. It sends the same message ids as GetAntennaFormatter; the Lock
 * functionality id in the request is what sets the two apart.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.Functionality;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{

    internal class GetLockFormatter : OutgoingRequestFormatter<GetLockRequest, GetLockResponse, GetDeviceFunctionality, GetDeviceFunctionalityResponse>
    {

        public GetLockFormatter() : base(
            ClientMessageId.DEVICE_GET_FUNCTIONALITY,
            ClientMessageId.DEVICE_GET_FUNCTIONALITY_COMPLETED)
        {
        }

        protected override GetDeviceFunctionality CreateDataObjectFromRequest(GetLockRequest request)
        {
            var deviceId = request.DeviceId.ToULong();
            // DeviceFunctionality.Lock, taken as an int, is the id the DTO carries.
            var functionalityId = (int)DeviceFunctionality.Lock;
            return new GetDeviceFunctionality(deviceId, functionalityId);
        }

        protected override GetLockResponse CreateResponseFromDataObject(GetDeviceFunctionalityResponse dto)
        {
            // Value goes into networkLock as received, while the status is cast with
            // Enumeration.Cast. The error message is null from this mapping.
            return new GetLockResponse(
                status: Enumeration.Cast<RequestResult.RequestStatus>(dto.RequestStatus),
                networkLock: dto.Value,
                errorMessage: null);
        }
    }

}
