/*
 * Extension methods on IBackendConnection for messaging. Each builds a request object, hands it to
 * SendRequest typed by request and expected reply, and returns the task for that reply; metadata
 * defaults to null.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Messages
{
    public static class ConnectionExtensions
    {
        /// <summary>
        /// The SendMessage constructor checks for a default device id and for null or empty text,
        /// and that happens before SendRequest is called.
        /// </summary>
        public static Task<SendMessageResult> SendMessage(this IBackendConnection connection, DeviceId deviceId, string text, Metadata metadata = null)
        {
            return connection.SendRequest<SendMessage, SendMessageResult>(new SendMessage(deviceId, text, metadata));
        }

        public static Task<Message> GetMessage(this IBackendConnection connection, DeviceId deviceId, Metadata metadata = null)
        {
            return connection.SendRequest<GetMessage, Message>(new GetMessage(deviceId, metadata));
        }

        public static Task<Message[]> GetMessages(this IBackendConnection connection, Metadata metadata = null)
        {
            return connection.SendRequest<GetMessages, Message[]>(new GetMessages(metadata));
        }
        
        /// <summary>
        /// Through its implicit conversion, a MessageQueryBuilder can be passed as the query; a
        /// null query is checked by the FindMessages constructor.
        /// </summary>
        public static Task<Message[]> FindMessages(this IBackendConnection connection, MessageQuery query, Metadata metadata = null)
        {
            return connection.SendRequest<FindMessages, Message[]>(new FindMessages(query, metadata));
        }
    }
}
