using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Veltelio.IndoorPositioning;
using Veltelio.IndoorPositioningSystem.Host.Utils.OperationContext;
using Veltelio.SmuxClient.Contracts;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.Strings;
using static Veltelio.IndoorPositioning.Logging;

namespace Veltelio.IndoorPositioningSystem.Host.SmuxClient
{
    /// <summary>
    /// What the traffic server sends the host: an event state set elsewhere. Each message is "verb &lt;base64 JSON&gt;".
    /// </summary>
    public static class TrafficServerMessageListener
    {
        public static async Task AddListeners(ISmuxMessageClient client)
        {
            await client.AddMessageListener(new Regex("^zone_event ", RegexOptions.IgnoreCase),
                TrafficServerSetsEventState);
        }

        /// <summary>
        /// The payload, the second token of the message; a missing token or malformed base64 throws.
        /// </summary>
        private static T Payload<T>(SmuxMessage arg, T shape = default) =>
            JsonConvert.DeserializeAnonymousType(Encoding.UTF8.GetString(Convert.FromBase64String(arg.Message.SplitNoEmpty(' ').ElementAtOrDefault(1))), shape);

        private static Task TrafficServerSetsEventState(SmuxMessage arg)
        {
            using (new DisposableOperationId(arg.OperationId))
            {
                var zoneEvent = Payload(arg, new { GuidType = GuidType.Invalid, Guid = Guid.Empty, EventType = AlarmTypeCodes.Unknown, EventState = default(AlarmStateCodes) });
                Program.EventHandler.RegisterEventFromTrafficServer(zoneEvent.GuidType, zoneEvent.Guid, zoneEvent.EventType, zoneEvent.EventState);
                return Task.CompletedTask;
            }
        }
    }
}
