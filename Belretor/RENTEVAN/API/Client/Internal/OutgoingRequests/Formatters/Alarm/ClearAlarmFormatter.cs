/*
 * Converts a ClearAlarm request into the protocol's ClearAlarm DTO and converts the
 * RequestCompleted reply back into an AlarmClearResult. The base constructor binds the ALARM_CLEAR
 * and ALARM_CLEAR_COMPLETED message ids.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Alarms;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Protocol.Client;
using static Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters.Alarm
{
    class ClearAlarmFormatter : OutgoingRequestFormatter<ClearAlarm, AlarmClearResult, Protocol.Client.Dto.ClientAlarmDtos.ClearAlarm, RequestCompleted>
    {
        public ClearAlarmFormatter() : base(ClientMessageId.ALARM_CLEAR, ClientMessageId.ALARM_CLEAR_COMPLETED)
        {
        }

        protected override Protocol.Client.Dto.ClientAlarmDtos.ClearAlarm CreateDataObjectFromRequest(ClearAlarm request)
        {
            // Only the device identifier is sent, converted to its ulong wire form.
            return new Protocol.Client.Dto.ClientAlarmDtos.ClearAlarm(request.DeviceId.ToULong());
        }

        protected override AlarmClearResult CreateResponseFromDataObject(RequestCompleted dto)
        {
            // The status is cast straight to the enum, so an unlisted status value passes through
            // unchecked.
            return new AlarmClearResult((AlarmClearResult.RequestStatus) dto.Status, dto.Error);
        }
    }
}
