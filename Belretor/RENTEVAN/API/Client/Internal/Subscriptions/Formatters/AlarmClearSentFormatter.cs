/*
 * Maps the ClearSent DTO to an AlarmClearSent event; the constructor ties this formatter to
 * ALARM_CLEAR_SENT and to the AlarmClearSent event type, which is passed to the base as a ushort.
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
    internal class AlarmClearSentFormatter : SubscriptionFormatter<AlarmClearSent, ClearSent>
    {
        public AlarmClearSentFormatter() 
            : base(ClientMessageId.ALARM_CLEAR_SENT, (ushort) SubscriptionEventType.AlarmClearSent)
        {
        }

        protected override AlarmClearSent CreateEvent(ClearSent dto)
        {
            // Only the device id is carried over, and the DTO's raw id is wrapped in a DeviceId.
            return new AlarmClearSent(new DeviceId(dto.DeviceId));
        }
    }
}
