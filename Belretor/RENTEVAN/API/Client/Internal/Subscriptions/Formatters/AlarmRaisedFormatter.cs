/*
 * Produces an AlarmRaised event from the Raised DTO, registered with the base formatter under
 * ALARM_RAISED and the AlarmRaised event type code.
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
    internal class AlarmRaisedFormatter : SubscriptionFormatter<AlarmRaised, Raised>
    {
        public AlarmRaisedFormatter() 
            : base(ClientMessageId.ALARM_RAISED, (ushort) SubscriptionEventType.AlarmRaised)
        {
        }

        protected override AlarmRaised CreateEvent(Raised dto)
        {
            // RaisedAt is converted from its protocol form with FromDto, and the device id is
            // wrapped in a DeviceId.
            return new AlarmRaised(new DeviceId(dto.DeviceId), dto.RaisedAt.FromDto());
        }
    }
}
