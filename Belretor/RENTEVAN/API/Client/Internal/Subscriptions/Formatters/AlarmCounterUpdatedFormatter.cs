/*
 * Maps the alarm counter Updated DTO to an AlarmCounterUpdated event for the ALARM_COUNTER_UPDATED
 * message; the static import of ClientAlarmCounterDtos is what lets the short name Updated resolve
 * here.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.AlarmCounter;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientAlarmCounterDtos;
namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class AlarmCounterUpdatedFormatter : SubscriptionFormatter<AlarmCounterUpdated, Updated>
    {
        public AlarmCounterUpdatedFormatter() 
            : base(ClientMessageId.ALARM_COUNTER_UPDATED, (ushort) SubscriptionEventType.AlarmCounterUpdated)
        {
        }

        protected override AlarmCounterUpdated CreateEvent(Updated dto)
        {
            // Counter id and value pass through unchanged, and only the device id is wrapped.
            return new AlarmCounterUpdated(new DeviceId(dto.DeviceId), dto.CounterId, dto.Value);
        }
    }
}
