/*
 * Fluent builder for MessageQuery in which each With method records one criterion and returns the
 * same builder. Calling a With method again overwrites the earlier value, and Build copies the
 * current state, leaving unset criteria null.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Messages
{
    public sealed class MessageQueryBuilder
    {
        private DeviceId? _deviceId;
        private MessageStatus? _status;

        public MessageQueryBuilder WithDeviceId(DeviceId deviceId)
        {
            _deviceId = deviceId;
            return this;
        }

        public MessageQueryBuilder WithStatus(MessageStatus status)
        {
            // Only the status is range-checked; the device id is stored without a check.
            Ensure.InEnum(status, nameof(status));

            _status = status;
            return this;
        }

        public MessageQuery Build() => new MessageQuery(_deviceId, _status);

        public static implicit operator MessageQuery(MessageQueryBuilder builder) => builder.Build();
    }
}
