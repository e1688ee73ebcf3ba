/*
 * Maps the GetAllCompleted reply for a GetAlarms request into an array of API alarms, using the
 * ALARM_GET_ALL message ids.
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
    /// <summary>
    /// This base takes three type arguments with no request DTO, and no CreateDataObjectFromRequest
    /// override appears here, unlike the other alarm formatters.
    /// </summary>
    class GetAlarmsFormatter : OutgoingRequestFormatter<GetAlarms, Alarms.Alarm[], GetAllCompleted>
    {
        public GetAlarmsFormatter() : base(ClientMessageId.ALARM_GET_ALL, ClientMessageId.ALARM_GET_ALL_COMPLETED)
        {
        }

        protected override Alarms.Alarm[] CreateResponseFromDataObject(GetAllCompleted dto)
        {
            // A null list gives an empty array.
            if (dto.Alarms == null)
                return new Alarms.Alarm[0];

            return dto.Alarms.Select(alarm =>
                new Alarms.Alarm(new Common.DeviceId(alarm.DeviceId), alarm.Raised, alarm.ForceCleared, alarm.LastChanged.FromDto())).ToArray();
        }
    }
}
