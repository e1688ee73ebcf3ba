/*
 * Sends a riser G-count request and converts its generic completion reply into a
 * GetRiserGCountResult. The request side copies the device id, as a ulong, and the threshold into
 * the protocol GetRiserGCount DTO. The reply side reads only the status and error from the
 * RequestCompleted DTO.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Client.RiserTrackers;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientRiserTrackerDtos;
using static Belretor.RENTEVAN.Protocol.Core.Dto.Extensions;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos;
using static Belretor.RENTEVAN.API.Client.Devices.Functionality.RequestResult;
using Belretor.RENTEVAN.Common.Utils;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class GetRiserGCountFormatter : OutgoingRequestFormatter<RENTEVAN.API.Client.RiserTrackers.GetRiserGCount, GetRiserGCountResult, Protocol.Client.Dto.ClientRiserTrackerDtos.GetRiserGCount, RequestCompleted>
    {
        public GetRiserGCountFormatter() : base(ClientMessageId.RISER_G_COUNT_GET, ClientMessageId.RISER_G_COUNT_GET_COMPLETED)
        {   
        }

        protected override Protocol.Client.Dto.ClientRiserTrackerDtos.GetRiserGCount CreateDataObjectFromRequest(RENTEVAN.API.Client.RiserTrackers.GetRiserGCount request)
        {
            return new Protocol.Client.Dto.ClientRiserTrackerDtos.GetRiserGCount(request.DeviceId.ToULong(), request.Threshold);
        }
        protected override GetRiserGCountResult CreateResponseFromDataObject(RequestCompleted dto)
        {
            // The status cast keeps the numeric value, so the protocol and API status enumerations
            // must share the same numbering for the results to match.
            return new GetRiserGCountResult((GetRiserGCountResult.RequestStatus)dto.Status, dto.Error);
        }
    }
}
