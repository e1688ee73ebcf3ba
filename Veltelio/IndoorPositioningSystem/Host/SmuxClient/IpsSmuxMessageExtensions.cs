/*
 * Sends a stream update through a smux client as one space-separated text message: the prefix
 * "ipsstream", the update's name, the whole update as Base64 of its UTF-8 JSON, and the recipients
 * joined by commas.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Veltelio.IndoorPositioning;
using Veltelio.SmuxClient.Contracts;
using Veltelio.Utils.CommonStd.OperationContext;

namespace Veltelio.IndoorPositioningSystem.Host.SmuxClient
{
    internal static class IpsSmuxMessageExtensions
    {
        public static async Task WriteStreamUpdate(this ISmuxMessageClient client, StreamUpdate streamUpdate)
        {
            await client.SendMessage(new SmuxMessage
            {
                OperationId = OperationContext.OperationId,
                Message = $"ipsstream {streamUpdate.Name} {JsonBase64Encode(streamUpdate)} {string.Join(',', streamUpdate.Recipients)}"
            });
        }

        /// <summary>
        /// Base64 output has no spaces, so the JSON cannot add extra fields to the space-separated
        /// message.
        /// </summary>
        internal static string JsonBase64Encode(object o)
        {
            var json = JsonConvert.SerializeObject(o);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }
    }
}
