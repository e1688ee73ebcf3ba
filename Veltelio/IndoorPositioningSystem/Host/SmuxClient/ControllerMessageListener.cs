/*
 * Registers two SMUX message handlers on a client and answers controller zone traffic. A
 * "zone_event_sync" message makes the event handler resend zone event state to both the controller
 * and telemetry. A "zone_event_request " message carries a base64 UTF-8 JSON ZoneEventRequest,
 * which is registered and, if accepted, acknowledged over the controller client. Each handler
 * first scopes the message's operation id so its telemetry and later calls share it.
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
using Veltelio.SmuxClient.Implementation.Extensions;
using Veltelio.Utils.CommonStd.Strings;

namespace Veltelio.IndoorPositioningSystem.Host.SmuxClient
{
    public static class ControllerMessageListener
    {
        public static async Task AddListeners(ISmuxMessageClient client)
        {
            await client.AddMessageListener(new Regex("^zone_event_sync", RegexOptions.IgnoreCase),
                SpuxWantsSyncOfZoneStatus);
            // The trailing space means a message needs text after the command name to match; the
            // sync pattern has no such space, so any text starting with zone_event_sync matches.
            await client.AddMessageListener(new Regex("^zone_event_request ", RegexOptions.IgnoreCase),
                SpuxWantsToUpdateZoneStatus);
        }

        private static async Task SpuxWantsToUpdateZoneStatus(SmuxMessage arg)
        {
            using (new DisposableOperationId(arg.OperationId))
            {
                await Program.TrafficServerClient.WriteTelemetry(new TelemetryInfo{TelemetryType = TelemetryType.Event, Title = "Spux wants to update ZoneStatus", SeverityLevel = TraceSeverityLevel.Information,
                    Properties = new System.Collections.Generic.Dictionary<string, string> {{"SMUX", "SPUX->IpsGateway zone_event_request"}}});

                var messageArray = arg.Message.SplitNoEmpty(' ');

                // For "zone_event_request <payload>" the token at index 1 is the base64 text, and
                // any later tokens are ignored.
                var data = messageArray.ElementAtOrDefault(1);
                var decodedData = Convert.FromBase64String(data);
                var result = Encoding.UTF8.GetString(decodedData);

                var eventObject = JsonConvert.DeserializeObject<ZoneEventRequest>(result);

                if (Program.EventHandler.RegisterEventFromController(eventObject))
                {
                    // The incoming message object is reused, so the ack keeps its other fields,
                    // such as OperationId, and only the text changes.
                    arg.Message = "ack_request " + eventObject.SequenceNumberForAck; // Its an OK from Controller
                    await Program.ControllerClient.SendMessage(arg);
                }
            }
        }

        /// <summary>
        /// Resend the zone events and the status for all zones that have knowings about some incidents
        /// </summary>
        private static async Task SpuxWantsSyncOfZoneStatus(SmuxMessage arg)
        {
            using (new DisposableOperationId(arg.OperationId))
            {
                await Program.TrafficServerClient.WriteTelemetry(new TelemetryInfo{TelemetryType = TelemetryType.Event, Title = "Spux Zone Event Sync", SeverityLevel = TraceSeverityLevel.Information,
                    Properties = new System.Collections.Generic.Dictionary<string, string> {{"SMUX", "SPUX->IpsGateway zone_event_sync"}}});

                await Program.EventHandler.EventSync(Program.ReportTarget.Controller | Program.ReportTarget.Telemetry, null);
            }
        }
    }
}
