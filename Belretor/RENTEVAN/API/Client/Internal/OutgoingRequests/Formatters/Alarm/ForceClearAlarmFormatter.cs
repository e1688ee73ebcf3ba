/*
 * Converts a ForceClearAlarm request into its protocol DTO, carrying only the device's ulong
 * identifier. It maps the RequestCompleted reply into an AlarmForceClearResult, using the
 * ALARM_FORCE_CLEAR message id pair.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Protocol.Client;
using static Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters.Alarm
{
    class ForceClearAlarmFormatter : OutgoingRequestFormatter<Alarms.ForceClearAlarm, Alarms.AlarmForceClearResult, Protocol.Client.Dto.ClientAlarmDtos.ForceClearAlarm, RequestCompleted>
    {
        public ForceClearAlarmFormatter() : base(ClientMessageId.ALARM_FORCE_CLEAR, ClientMessageId.ALARM_FORCE_CLEAR_COMPLETED)
        {
        }

        protected override Protocol.Client.Dto.ClientAlarmDtos.ForceClearAlarm CreateDataObjectFromRequest(Alarms.ForceClearAlarm request)
        {
            return new Protocol.Client.Dto.ClientAlarmDtos.ForceClearAlarm(request.DeviceId.ToULong());
        }

        protected override Alarms.AlarmForceClearResult CreateResponseFromDataObject(RequestCompleted dto)
        {
            // Status and error text come from the shared RequestCompleted DTO, the same reply
            // shape ClearAlarmFormatter uses; the status is cast to the enum without a range
            // check.
            return new Alarms.AlarmForceClearResult(
                (Alarms.AlarmForceClearResult.RequestStatus) dto.Status, dto.Error);
        }
    }
}
