/*
 * Reads a device's scan window through the generic device-functionality query. The request becomes
 * a GetDeviceFunctionality DTO sent under DEVICE_GET_FUNCTIONALITY, and the functionality reply is
 * turned into a GetScanWindowResponse.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow;
using Belretor.RENTEVAN.API.Client.Devices.Functionality;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos;
using static Belretor.RENTEVAN.Protocol.Core.Dto.Extensions;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.API.Client.Devices.Functionality.RequestResult;
using Belretor.RENTEVAN.Common.Utils;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class GetScanWindowFormatter : OutgoingRequestFormatter<GetScanWindowRequest, GetScanWindowResponse, GetDeviceFunctionality, GetDeviceFunctionalityResponse>
    {
        public GetScanWindowFormatter() : base(ClientMessageId.DEVICE_GET_FUNCTIONALITY, ClientMessageId.DEVICE_GET_FUNCTIONALITY_COMPLETED)
        {   
        }

        protected override GetDeviceFunctionality CreateDataObjectFromRequest(GetScanWindowRequest request)
        {
            // The ScanWindow member of DeviceFunctionality is sent as its int value to name the
            // functionality being queried.
            return new GetDeviceFunctionality(request.DeviceId.ToULong(), (int) DeviceFunctionality.ScanWindow);
        }
        protected override GetScanWindowResponse CreateResponseFromDataObject(GetDeviceFunctionalityResponse dto)
        {
            // The status is converted with Enumeration.Cast into the API RequestStatus, the
            // returned value is passed on unchanged, and the third argument is given as null.
            return new GetScanWindowResponse(Enumeration.Cast<Devices.Functionality.RequestResult.RequestStatus>(dto.RequestStatus), dto.Value, null);
        }
    }
}
