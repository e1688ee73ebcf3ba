using System;
using System.Collections.Generic;
using System.Net;
using Veltelio.IndoorPositioning.BelretorClient;
using Veltelio.IndoorPositioning.DoorControl;
using Veltelio.IndoorPositioning.Telnet;
using static Veltelio.IndoorPositioning.Logging;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// The backend link, door control and the telnet console of the start.
    /// </summary>
    public static partial class Program
    {
        /// <summary>The telnet console's port (23 when not set).</summary>
        public const string TelnetPortKey = "TELNET_PORT";

        public static IBelretorClient BelretorClient { get; set; }
        public static DoorMan DoorMan { get; set; }

        /// <summary>
        /// Connects to the backend (BELRETOR_HOSTNAME:9988 with BELRETOR_KEY), keeps reconnecting,
        /// and starts door control, which writes the doors' relay entries there.
        /// </summary>
        private static void StartBackendLink()
        {
            BelretorClient = new BelretorClient.BelretorClient();
            BelretorClient.Connect();
            DoorMan = new DoorMan();
        }

        /// <summary>
        /// Opens the telnet console; the host runs on without it when the port can't be had.
        /// </summary>
        private static void StartTelnetListener(Dictionary<string, string> settings)
        {
            var port = settings.TryGetValue(TelnetPortKey, out var text) && int.TryParse(text, out var p) ? p : 23;
            try
            {
                TelnetListener.Start(IPAddress.Any, port);
            }
            catch (Exception e)
            {
                LogError($"Telnet console could not listen on port {port}: {e.Message}");
            }
        }
    }
}
