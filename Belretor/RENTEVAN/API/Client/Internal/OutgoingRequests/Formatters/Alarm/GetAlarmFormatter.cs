/*
 * Fetches a single alarm by device. The request becomes a Get DTO with the device's ulong
 * identifier, and the GetCompleted reply becomes one API Alarm, using the ALARM_GET message ids.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Alarms;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Protocol.Client;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientAlarmDtos;
using Belretor.RENTEVAN.Protocol.Core.Dto;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters.Alarm
{
    class GetAlarmFormatter : OutgoingRequestFormatter<GetAlarm, Alarms.Alarm, Protocol.Client.Dto.ClientAlarmDtos.Get, GetCompleted>
    {
        public GetAlarmFormatter() : base(ClientMessageId.ALARM_GET, ClientMessageId.ALARM_GET_COMPLETED)
        {
        }

        protected override Protocol.Client.Dto.ClientAlarmDtos.Get CreateDataObjectFromRequest(GetAlarm request)
        {
            return new Protocol.Client.Dto.ClientAlarmDtos.Get(request.DeviceId.ToULong());
        }

        protected override Alarms.Alarm CreateResponseFromDataObject(GetCompleted dto)
        {
            var alarm = dto.Alarm;
            // When the reply holds no alarm, this returns null rather than throwing, so callers
            // must handle a missing alarm; otherwise the fields are mapped as in the list
            // formatters.
            return alarm == null
                ? null
                : new Alarms.Alarm(new Common.DeviceId(alarm.DeviceId), alarm.Raised, alarm.ForceCleared, alarm.LastChanged.FromDto());
        }
    }
}
