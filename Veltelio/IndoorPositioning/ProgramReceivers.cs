using System;
using System.Linq;
using System.Threading.Tasks;
using Veltelio.IndoorPositioningSystem.Host;
using Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
using Veltelio.IndoorPositioningSystem.Host.SmuxClient;
using Veltelio.SmuxClient.Contracts;
using Veltelio.Utils.CommonStd.Tasks;
using static Veltelio.IndoorPositioning.Logging;

namespace Veltelio.IndoorPositioning
{
    public static partial class Program
    {
        private static readonly TimeSpan DiscoveryWindow = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan ControllerRetry = TimeSpan.FromSeconds(30);
        private static (string Host, DateTime Utc) _controllerTried;

        /// <summary>
        /// The receivers' listeners (UDP and TCP), their configuring, and the controller: discovered on
        /// the discovery group and linked with its message listeners.
        /// </summary>
        private static async Task StartReceiversAndControllerAsync(Guid projectId)
        {
            await ClimaxServer.StartListeners();
            ClimaxDeviceAdmin.ScheduleConfiguring();
            await ControllerMessageListener.AddListeners(ControllerClient);
            AsyncHelper.RunBackgroundTaskPreserveScope(() => DiscoverControllersAsync(projectId));
        }

        /// <summary>
        /// Discovery listens for one window at a time, so it starts again when a window ends; meanwhile a
        /// controller link that is down goes to the best known controller.
        /// </summary>
        private static async Task DiscoverControllersAsync(Guid projectId)
        {
            while (true)
            {
                await ControllerDiscovery.StartDiscover();
                var windowEnd = DateTime.UtcNow + DiscoveryWindow;
                while (DateTime.UtcNow < windowEnd)
                {
                    if (!ControllerClient.IsConnected)
                        await ConnectControllerAsync(projectId);
                    await Task.Delay(TimeSpan.FromSeconds(1));
                }
            }
        }

        /// <summary>
        /// Connects the controller client to the known controller with the fewest tries since its last
        /// link, then the lowest priority number (the local fallback has the highest): one that cannot be
        /// reached gives way to the next. While the transport retries one controller, it is tried again
        /// only after ControllerRetry.
        /// </summary>
        private static async Task ConnectControllerAsync(Guid projectId)
        {
            var best = ControllerDiscovery.Controllers.OrderBy(c => c.Value.ConnectionAttempts).ThenBy(c => c.Value.Priority)
                .Select(c => c.Key).FirstOrDefault();
            if (best == null || (best == _controllerTried.Host && DateTime.UtcNow - _controllerTried.Utc < ControllerRetry))
                return;

            _controllerTried = (best, DateTime.UtcNow);
            ControllerDiscovery.Controllers.TryGetValue(best, out var info);
            if (info != null)
                info.ConnectionAttempts++;
            await ControllerClient.Connect(new ConnectRequest
            {
                Host = best,
                Port = Configuration.Settings.ControllerPort,
                Token = ProjectData.Global.Token.Id.ToString(),
                Type = AuthType.Ips,
                ProjectId = projectId,
                OnConnected = () =>
                {
                    Log($"Connected to controller {best}:{Configuration.Settings.ControllerPort}");
                    if (ControllerDiscovery.Controllers.TryGetValue(best, out var linked))
                        linked.ConnectionAttempts = 0;
                    return Task.CompletedTask;
                },
                OnDisconnected = (type, reason) =>
                {
                    LogWarning($"Controller {best} disconnected: {type} {reason}");
                    return Task.CompletedTask;
                }
            });
        }
    }
}
