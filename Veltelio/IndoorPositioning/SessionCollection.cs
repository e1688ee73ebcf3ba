/*
 * Sends one stream update to all sessions in a shared list: web session ids go into the update's
 * recipients for a single traffic server write, and each telnet client gets indented JSON between
 * START and END lines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Veltelio.IndoorPositioning.Core;
using Veltelio.IndoorPositioning.Telnet;
using static Veltelio.IndoorPositioningSystem.Host.SmuxClient.IpsSmuxMessageExtensions;

namespace Veltelio.IndoorPositioning
{
    public class SessionCollection
    {
        private readonly List<StreamSession> _sessions;

        public SessionCollection(List<StreamSession> sessions)
        {
            _sessions = sessions;
        }

        public async Task WriteStreamUpdate(StreamUpdate streamUpdate)
        {
            // Non-web sessions become null here and are filtered out, leaving only web session
            // ids.
            var webSessions = _sessions
                .Select(s => (s as WebStreamSession)?.SessionId)
                .Where(s => s != null)
                .Select(s => s.Value)
                .ToList();

            if (webSessions.Any())
            {
                streamUpdate.Recipients = webSessions;
                await Program.TrafficServerClient.WriteStreamUpdate(streamUpdate);
            }

            var telnetSessions = _sessions.Select(s => s as TelnetStreamSession).Where(s => s != null);
            foreach (var session in telnetSessions)
            {
                // A collected client yields null and is skipped; the JSON includes any recipients
                // set above.
                session.Client?.WriteLine(
                    $"START {streamUpdate.Name} (Utc: {ServerTime.UtcNow})\n" +
                    JsonConvert.SerializeObject(streamUpdate, Formatting.Indented) +
                    "\nEND " + streamUpdate.Name);
            }
        }
    }
}
