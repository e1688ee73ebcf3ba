/*
 * Defines protobuf messages for text messages tied to a device id. A Message record holds the
 * text, an int status and three optional timestamps for sent, delivered and read. Get by device
 * id, and FindAll with a Query, yield one Message or an array of them. SendMessage carries the
 * text for a device. MessageSent, MessageDelivered, MessageDeliveryFailed and MessageRead each
 * name a device, and the failure form adds a byte reason.
 */
using Belretor.RENTEVAN.Protocol.Core.Dto;
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientMessageDtos
    {
        /// <summary>
        /// A Message has no identifier of its own beyond DeviceId.
        /// </summary>
        [ProtoContract]
        public class Message
        {
            private Message() { }
            public Message(ulong deviceId, string text, int status, DateTimeDto? sentTime, DateTimeDto? deliveredTime, DateTimeDto? readTime)
            {
                DeviceId = deviceId;
                Text = text;
                Status = status;
                SentTime = sentTime;
                DeliveredTime = deliveredTime;
                ReadTime = readTime;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly string Text;
            [ProtoMember(3)]
            public readonly int Status;
            /// <summary>
            /// Each nullable timestamp is left out of the encoding when null and stays null after
            /// decoding.
            /// </summary>
            [ProtoMember(4, IsRequired = false)]
            public readonly DateTimeDto? SentTime;
            [ProtoMember(5, IsRequired = false)]
            public readonly DateTimeDto? DeliveredTime;
            [ProtoMember(6, IsRequired = false)]
            public readonly DateTimeDto? ReadTime;
        }

        /// <summary>
        /// Both filters are optional, and a null filter is not written, so it decodes as null.
        /// </summary>
        [ProtoContract]
        public class Query
        {
            private Query() { }
            public Query(ulong? deviceId, int? state)
            {
                DeviceId = deviceId;
                State = state;
            }

            [ProtoMember(1, IsRequired = false)]
            public readonly ulong? DeviceId;
            [ProtoMember(2, IsRequired = false)]
            public readonly int? State;
        }

        [ProtoContract]
        public class SendMessage
        {
            private SendMessage() { }
            public SendMessage(ulong deviceId, string text)
            {
                DeviceId = deviceId;
                Text = text;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly string Text;
        }

        [ProtoContract]
        public class Get
        {
            private Get() { }
            public Get(ulong deviceId) { DeviceId = deviceId; }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
        }

        [ProtoContract]
        public class GetCompleted
        {
            private GetCompleted() { }
            public GetCompleted(Message message) { Message = message; }

            [ProtoMember(1)]
            public readonly Message Message;
        }

        [ProtoContract]
        public class GetAllCompleted
        {
            private GetAllCompleted() { }
            public GetAllCompleted(Message[] messages) { Messages = messages; }

            [ProtoMember(1)]
            public readonly Message[] Messages;
        }

        /// <summary>
        /// Wraps the whole Query, so the filter travels as a nested message under tag 1.
        /// </summary>
        [ProtoContract]
        public class FindAll
        {
            private FindAll() { }
            public FindAll(Query query) { Query = query; }

            [ProtoMember(1)]
            public readonly Query Query;
        }

        /// <summary>
        /// Has the same shape as GetAllCompleted, a Message array at tag 1; an empty result may
        /// decode as null rather than as an empty array.
        /// </summary>
        [ProtoContract]
        public class FindAllCompleted
        {
            private FindAllCompleted() { }
            public FindAllCompleted(Message[] messages) { Messages = messages; }

            [ProtoMember(1)]
            public readonly Message[] Messages;
        }

        /// <summary>
        /// Its fields use tags 2 and 3 with nothing at tag 1, whereas SendMessage uses tags 1 and 2
        /// for the same device id and text, so the two encodings are not interchangeable.
        /// </summary>
        [ProtoContract]
        public class MessageSent
        {
            private MessageSent() { }
            public MessageSent(ulong deviceId, string text)
            {
                DeviceId = deviceId;
                Text = text;
            }

            [ProtoMember(2)]
            public readonly ulong DeviceId;
            [ProtoMember(3)]
            public readonly string Text;
        }

        [ProtoContract]
        public class MessageDelivered
        {
            private MessageDelivered() { }
            public MessageDelivered(ulong deviceId) { DeviceId = deviceId; }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
        }

        /// <summary>
        /// Reason is a single byte that this type gives no meaning to.
        /// </summary>
        [ProtoContract]
        public class MessageDeliveryFailed
        {
            private MessageDeliveryFailed() { }
            public MessageDeliveryFailed(ulong deviceId, byte reason)
            {
                DeviceId = deviceId;
                Reason = reason;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte Reason;
        }

        [ProtoContract]
        public class MessageRead
        {
            private MessageRead() { }
            public MessageRead(ulong deviceId) { DeviceId = deviceId; }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
        }
    }
}
