/*
 * Registers four handlers on the traffic server's message client, each picked by a verb at the
 * start of the message text. Every handler runs inside a DisposableOperationId for the message's
 * operation id and decodes the base64 JSON after the verb. It then records an event state, adds or
 * removes a streaming subscription, or rehashes the global project data. The two streaming
 * handlers reply by rewriting the same message object with a response verb and sending it back, so
 * the reply carries the request's operation id.
 */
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
    /// What the traffic server sends the host: an event state set elsewhere, web streaming sessions
    /// and a modified project. Each message is "verb &lt;base64 JSON&gt;".
    /// </summary>
    public static class TrafficServerMessageListener
    {
        /// <summary>
        /// Each pattern is anchored and ends in a space, so "zone_events x" does not match
        /// "^zone_event ", and case is ignored, so "ZONE_EVENT x" does.
        /// </summary>
        public static async Task AddListeners(ISmuxMessageClient client)
        {
            await client.AddMessageListener(new Regex("^zone_event ", RegexOptions.IgnoreCase),
                TrafficServerSetsEventState);
            await client.AddMessageListener(new Regex("^start_streaming_request ", RegexOptions.IgnoreCase),
                WebWantsToStartStreaming);
            await client.AddMessageListener(new Regex("^stop_streaming_request ", RegexOptions.IgnoreCase),
                WebWantsToStopStreaming);
            await client.AddMessageListener(new Regex("^notify_update_property ", RegexOptions.IgnoreCase),
                ProjectWasModified);
        }

        /// <summary>
        /// The payload, the second token of the message; a missing token or malformed base64 throws.
        /// </summary>
        private static T Payload<T>(SmuxMessage arg, T shape = default) =>
            JsonConvert.DeserializeAnonymousType(Encoding.UTF8.GetString(Convert.FromBase64String(arg.Message.SplitNoEmpty(' ').ElementAtOrDefault(1))), shape);

        /// <summary>
        /// Answers on the same message, so the operation id is kept.
        /// </summary>
        private static async Task Answer(SmuxMessage arg, string verb, object response)
        {
            // Overwrites the request text in place, so the payload must be decoded before Answer
            // is called; every caller decodes first.
            arg.Message = verb + " " + IpsSmuxMessageExtensions.JsonBase64Encode(response);
            await Program.TrafficServerClient.SendMessage(arg);
        }

        private static Task TrafficServerSetsEventState(SmuxMessage arg)
        {
            using (new DisposableOperationId(arg.OperationId))
            {
                // The anonymous object only gives the type to deserialize into; its property names
                // must match the JSON fields.
                var zoneEvent = Payload(arg, new { GuidType = GuidType.Invalid, Guid = Guid.Empty, EventType = AlarmTypeCodes.Unknown, EventState = default(AlarmStateCodes) });
                Program.EventHandler.RegisterEventFromTrafficServer(zoneEvent.GuidType, zoneEvent.Guid, zoneEvent.EventType, zoneEvent.EventState);
                return Task.CompletedTask;
            }
        }

        private static async Task WebWantsToStartStreaming(SmuxMessage arg)
        {
            using (new DisposableOperationId(arg.OperationId))
            {
                var request = Payload<StartStreamingRequest>(arg);
                StreamingSubscriptions.Add(new WebStreamSession(request.SessionId, request.Duration, request.Targets));
                Log($"Streaming session {request.SessionId} started for {request.Duration}: {string.Join(", ", request.Targets.Select(t => t.DeviceId))}");
                // Ok is true whenever Add returned; an exception earlier in the handler sends no
                // answer at all.
                await Answer(arg, "start_streaming_response", new StartStreamingResponse { Ok = true });
            }
        }

        private static async Task WebWantsToStopStreaming(SmuxMessage arg)
        {
            using (new DisposableOperationId(arg.OperationId))
            {
                var request = Payload<StopStreamingRequest>(arg);
                // The reply's Ok is Remove's result, so an unknown session id is answered with Ok
                // false rather than an error.
                var stopped = StreamingSubscriptions.Remove(request.SessionId);
                Log($"Streaming session {request.SessionId} stopped: {stopped}");
                await Answer(arg, "stop_streaming_response", new StopStreamingResponse { Ok = stopped });
            }
        }

        private static async Task ProjectWasModified(SmuxMessage arg)
        {
            using (new DisposableOperationId(arg.OperationId))
            {
                var modified = Payload<NotifyUpdateProperty>(arg);
                Log($"Traffic server: project modified (Create {modified.Create}, Delete {modified.Delete}, Data {modified.Data}, AttachedUsers {modified.AttachedUsers})");
                // The payload's Create, Delete, Data and AttachedUsers values are only logged. The
                // rehash runs the same way whatever they say, passing the current
                // ProjectModifiedTimestamp.
                await ProjectData.Global.RehashAsync(new ProjectModifiedEventArgs(ProjectData.Global.ProjectModifiedTimestamp));
            }
        }
    }
}
