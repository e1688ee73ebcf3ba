using Veltelio.IndoorPositioning.BelretorClient;
using Veltelio.IndoorPositioning.DoorControl;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// The backend link and door control of the start.
    /// </summary>
    public static partial class Program
    {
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
    }
}
