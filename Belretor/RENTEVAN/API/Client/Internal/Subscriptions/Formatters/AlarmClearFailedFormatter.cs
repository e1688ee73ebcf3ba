/*
 * Turns the protocol ClearingFailed DTO into the public AlarmClearFailed event, and ties it to the
 * ALARM_CLEARING_FAILED message id and event type through the base constructor.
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
    internal class AlarmClearFailedFormatter : SubscriptionFormatter<AlarmClearFailed, ClearingFailed>
    {
        public AlarmClearFailedFormatter() 
            : base(ClientMessageId.ALARM_CLEARING_FAILED, (ushort) SubscriptionEventType.AlarmClearingFailed)
        {
        }

        protected override AlarmClearFailed CreateEvent(ClearingFailed dto)
        {
            // Reason is cast without a range check, so an unrecognised code becomes an undefined
            // AlarmClearFailedReason value rather than an exception.
            return new AlarmClearFailed(new DeviceId(dto.DeviceId), (AlarmClearFailedReason) dto.Reason);
        }
    }
}
