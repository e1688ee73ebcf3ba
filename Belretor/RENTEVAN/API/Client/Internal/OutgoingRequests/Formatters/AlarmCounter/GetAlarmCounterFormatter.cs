/*
 * Requests one alarm counter's value for a device and counter id, and turns the GetCompleted reply
 * into a GetAlarmCounterResponse, bound to the ALARM_COUNTER_GET message ids.
 */
using Belretor.RENTEVAN.API.Client.AlarmCounter;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientAlarmCounterDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters.AlarmCounter
{
    class GetAlarmCounterFormatter : OutgoingRequestFormatter<GetAlarmCounterRequest, GetAlarmCounterResponse, Protocol.Client.Dto.ClientAlarmCounterDtos.Get, Protocol.Client.Dto.ClientAlarmCounterDtos.GetCompleted>
    {
        public GetAlarmCounterFormatter() : base(Protocol.Client.Protocol.ClientMessageId.ALARM_COUNTER_GET, Protocol.Client.Protocol.ClientMessageId.ALARM_COUNTER_GET_COMPLETED)
        {
        }

        protected override Protocol.Client.Dto.ClientAlarmCounterDtos.Get CreateDataObjectFromRequest(GetAlarmCounterRequest request)
        {
            return new Protocol.Client.Dto.ClientAlarmCounterDtos.Get(request.DeviceId.ToULong(), request.CounterId);
        }

        protected override GetAlarmCounterResponse CreateResponseFromDataObject(Protocol.Client.Dto.ClientAlarmCounterDtos.GetCompleted dto)
        {
            // Unpacks the reply into locals in one tuple deconstruction, wrapping the raw device
            // id in a DeviceId first.
            var (deviceId, counterId, value, errorMessage) = (new DeviceId(dto.DeviceId), dto.CounterId, dto.Value, dto.ErrorMessage);
            // A null Value selects the error constructor with the reply's message; otherwise the
            // value constructor is used and the error message is dropped, so a Value of 5 gives a
            // response holding 5.
            return value == null
                ? new GetAlarmCounterResponse(deviceId, counterId, errorMessage)
                : new GetAlarmCounterResponse(deviceId, counterId, value.Value);
        }
    }
}
