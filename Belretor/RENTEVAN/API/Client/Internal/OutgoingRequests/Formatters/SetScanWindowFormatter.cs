/*
 * Expresses a scan window change as a SetDeviceFunctionality message with the ScanWindow code
 * under DEVICE_SET_FUNCTIONALITY, a message id shared with the antenna and lock formatters. It
 * maps the RequestCompleted reply to a functionality RequestResult.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.Functionality;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;

using Response = Belretor.RENTEVAN.API.Client.Devices.Functionality.RequestResult;
using Request = Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow.SetScanWindow;
using RequestDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos.SetDeviceFunctionality;
using RequestDtoResult = Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos.RequestCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class SetScanWindowFormatter : OutgoingRequestFormatter<Request, Response, RequestDto, RequestDtoResult>
    {
        public SetScanWindowFormatter() : base(
            ClientMessageId.DEVICE_SET_FUNCTIONALITY,
            ClientMessageId.DEVICE_SET_FUNCTIONALITY_COMPLETED)
        { }

        protected override RequestDto CreateDataObjectFromRequest(Request request)
        {
            // This code, sent beside the device id, tells this feature apart from the others that
            // use the same message id.
            const byte functionality = (byte) DeviceFunctionality.ScanWindow;
            // The target device is taken from BeaconId, and the payload is the single WindowSize
            // value.
            return new RequestDto(request.BeaconId.ToULong(), functionality, new[] { request.WindowSize });
        }

        /// <summary>
        /// The status goes through Enumeration.Cast, as in the antenna formatter.
        /// </summary>
        protected override Response CreateResponseFromDataObject(RequestDtoResult dto)
            => new Response(Enumeration.Cast<RequestResult.RequestStatus>(dto.Status), dto.Error);
    }
}
