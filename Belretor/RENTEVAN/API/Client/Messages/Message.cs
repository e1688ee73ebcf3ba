/*
 * Read-only record of one message to a device: its text, its status, and when it was sent,
 * delivered and read.
 */
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Messages
{
    public class Message
    {
        public DeviceId DeviceId { get; }
        public string Text { get; }
        public MessageStatus Status { get; }
        /// <summary>
        /// Each time is nullable on its own, so any step that has not happened can stay null
        /// regardless of the others.
        /// </summary>
        public System.DateTime? SentTime { get; }
        public System.DateTime? DeliveredTime { get; }
        public System.DateTime? ReadTime { get; }

        internal Message(DeviceId deviceId, string text, MessageStatus status, System.DateTime? sentTime, System.DateTime? deliveredTime, System.DateTime? readTime)
        {
            DeviceId = deviceId;
            Text = text;
            Status = status;
            SentTime = sentTime;
            DeliveredTime = deliveredTime;
            ReadTime = readTime;
        }
    }
}
