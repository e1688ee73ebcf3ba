/*
 * Expresses an antenna selection as a generic SetDeviceFunctionality message sent under
 * DEVICE_SET_FUNCTIONALITY, the same message id the lock and scan-window formatters use. It wraps
 * the RequestCompleted reply in a functionality RequestResult.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.Functionality;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;

using Response = Belretor.RENTEVAN.API.Client.Devices.Functionality.RequestResult;
using Request = Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna.SelectAntenna;
using RequestDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos.SetDeviceFunctionality;
using RequestDtoResult = Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos.RequestCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class SelectAntennaFormatter : OutgoingRequestFormatter<Request, Response, RequestDto, RequestDtoResult>
    {
        public SelectAntennaFormatter() : base(
            ClientMessageId.DEVICE_SET_FUNCTIONALITY,
            ClientMessageId.DEVICE_SET_FUNCTIONALITY_COMPLETED)
        { }

        protected override RequestDto CreateDataObjectFromRequest(Request request)
        {
            // This functionality byte is what separates an antenna selection from the other
            // features that share the same message id.
            const byte functionality = (byte) DeviceFunctionality.Antenna;
            // The payload is a single byte holding the antenna type.
            return new RequestDto(request.DeviceId.ToULong(), functionality, new[] {(byte) request.AntennaType});
        }

        /// <summary>
        /// The status goes through Enumeration.Cast instead of a plain cast.
        /// </summary>
        protected override Response CreateResponseFromDataObject(RequestDtoResult dto)
            => new Response(Enumeration.Cast<RequestResult.RequestStatus>(dto.Status), dto.Error);
    }
}
