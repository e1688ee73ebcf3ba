/*
 * Builds an AlarmCleared event from the Cleared DTO for the ALARM_CLEARED message, and hands the
 * event type code to the base formatter as a ushort.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Alarms;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientAlarmDtos;
using Belretor.RENTEVAN.Protocol.Core.Dto;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class AlarmClearedFormatter : SubscriptionFormatter<AlarmCleared, Cleared>
    {
        public AlarmClearedFormatter() 
            : base(ClientMessageId.ALARM_CLEARED, (ushort) SubscriptionEventType.AlarmCleared)
        {
        }

        protected override AlarmCleared CreateEvent(Cleared dto)
        {
            // ClearedAt arrives in protocol form and goes through FromDto before it reaches the
            // event, alongside the wrapped device id.
            return new AlarmCleared(new DeviceId(dto.DeviceId), dto.ClearedAt.FromDto());
        }
    }
}
