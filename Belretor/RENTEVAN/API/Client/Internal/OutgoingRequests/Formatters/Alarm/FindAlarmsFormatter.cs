/*
 * Translates a FindAlarms query into the protocol's FindAll DTO and maps the FindAllCompleted
 * reply into API Alarm objects, bound to the ALARM_FIND_ALL message ids.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Alarms;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Protocol.Client;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientAlarmDtos;
using Belretor.RENTEVAN.Protocol.Core.Dto;


namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters.Alarm
{
    class FindAlarmsFormatter : OutgoingRequestFormatter<FindAlarms, Alarms.Alarm[], Protocol.Client.Dto.ClientAlarmDtos.FindAll, FindAllCompleted>
    {
        public FindAlarmsFormatter() : base(ClientMessageId.ALARM_FIND_ALL, ClientMessageId.ALARM_FIND_ALL_COMPLETED)
        {
        }

        protected override Protocol.Client.Dto.ClientAlarmDtos.FindAll CreateDataObjectFromRequest(FindAlarms request)
        {
            // A null DeviceId stays null through the null-conditional ToULong, while Raised and
            // ForceCleared are passed as they are.
            return new Protocol.Client.Dto.ClientAlarmDtos.FindAll(new Query(request.Query.DeviceId?.ToULong(), request.Query.Raised, request.Query.ForceCleared));
        }

        protected override Alarms.Alarm[] CreateResponseFromDataObject(FindAllCompleted dto)
        {
            // A null alarm list in the reply yields an empty array, so this method never returns
            // null.
            if (dto.Alarms == null)
                return new Alarms.Alarm[0];

            return dto.Alarms.Select(alarm =>
                new Alarms.Alarm(new Common.DeviceId(alarm.DeviceId), alarm.Raised, alarm.ForceCleared, alarm.LastChanged.FromDto())).ToArray();
        }
    }
}
