/*
 * Starts and runs the positioning host. Main turns the environment into a settings dictionary and
 * wires Ctrl+C and SIGTERM to one cancellation source. It calls StartAsync, then waits for that
 * source before shutting down both Smux clients. StartAsync fills the static properties in a fixed
 * order: settings and log level, the Unity API clients from the token, server time, the Smux
 * clients, the engine objects, the traffic server list, the project rehash, the active alarms, and
 * the listeners. The later helpers read those statics, and alarm reports pass through
 * LastReported, which holds back a repeated identical state.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Veltelio.IndoorPositioning;
using Veltelio.IndoorPositioning.Core;
using Veltelio.IndoorPositioningSystem.Host;
using Veltelio.IndoorPositioningSystem.Host.OfflineClients;
using Veltelio.IndoorPositioningSystem.Host.Utils;
using Veltelio.SmuxClient.Contracts;
using Veltelio.SmuxClient.Implementation;
using Veltelio.SmuxClient.Implementation.Extensions;
using Veltelio.UnityWebService.Client;
using Veltelio.UnityWebService.Client.Utils;
using Veltelio.Utils.CommonStd.Logging;
using Veltelio.Utils.CommonStd.OperationContext;
using static Veltelio.IndoorPositioning.Logging;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// The host's start. Settings come from the environment (the IpsSettings keys, plus the Unity
    /// API address and token below); then logging, server time, the Unity clients, the traffic
    /// server the API names, the project and the engine.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// Where a report goes: the controller (Smux) and/or telemetry (traffic server).
        /// </summary>
        [Flags]
        public enum ReportTarget
        {
            /// <summary>
            /// The values are separate bits, so All holds both and HasFlag in ReportAlarmToWorld
            /// tests each target on its own.
            /// </summary>
            Controller = 1,
            Telemetry = 2,
            All = Controller | Telemetry
        }

        public static class Configuration
        {
            /// <summary>
            /// Set by StartAsync from the environment; ReportIpsMalfunctionToWorld reads it with ?.
            /// so a call before that gives no tracker lookup.
            /// </summary>
            public static IpsSettings Settings { get; set; }

            /// <summary>
            /// The traffic servers (host:port) and how many connection attempts each has had.
            /// </summary>
            public static ConcurrentDictionary<string, int> TrafficServers { get; } = new ConcurrentDictionary<string, int>();
        }

        /// <summary>The Unity web API address, e.g. http://127.0.0.1:5080/.</summary>
        public const string ApiHostnameKey = "API_HOSTNAME";
        /// <summary>The Unity token the host signs in with: its id (a Guid) and secret.</summary>
        public const string ApiTokenIdKey = "API_TOKEN_ID";
        public const string ApiTokenSecretKey = "API_TOKEN_SECRET";

        /// <summary>
        /// Created in StartAsync; ReportIpsMalfunctionToWorld checks Ips for null before looking up
        /// trackers.
        /// </summary>
        public static IIndoorPositioning Ips { get; set; }
        public static IEventHandler EventHandler { get; set; }
        public static IEventFx EventFx { get; set; }
        /// <summary>
        /// Both Smux clients are created together in StartAsync; ReportAlarmToWorld checks each for
        /// null, and Main shuts both down only after a successful start.
        /// </summary>
        public static ISmuxMessageClient TrafficServerClient { get; set; }
        public static ISmuxMessageClient ControllerClient { get; set; }

        /// <summary>
        /// All six are built at once by CreateApiClients with one shared factory and
        /// authentication; LogToApi checks ApiClientsClient for null so it can be called before
        /// that.
        /// </summary>
        public static UsersClient ApiUsersClient { get; set; }
        public static ProjectsClient ApiProjectClient { get; set; }
        public static DevicesClient ApiDevicesClient { get; set; }
        public static ZonesClient ApiZonesClient { get; set; }
        public static ServerClient ApiServerClient { get; set; }
        public static ClientsClient ApiClientsClient { get; set; }

        /// <summary>
        /// The address the receivers report to: this host's first private IPv4 address.
        /// </summary>
        public static string MyIp { get; set; }

        /// <summary>
        /// The last state sent per (guid, event type). Example: reporting zone Z, type T, Active
        /// twice sends once; then Inactive sends, and Active after it sends again.
        /// </summary>
        private static readonly ConcurrentDictionary<(Guid, AlarmTypeCodes), AlarmStateCodes> LastReported = new ConcurrentDictionary<(Guid, AlarmTypeCodes), AlarmStateCodes>();

        public static async Task<int> Main(string[] args)
        {
            // The process environment has unique keys, so ToDictionary gets no duplicates here;
            // each value arrives as a string.
            var settings = Environment.GetEnvironmentVariables().Cast<DictionaryEntry>()
                .ToDictionary(e => (string)e.Key, e => (string)e.Value);

            // Both handlers below cancel this one source, which ends the infinite wait; the using
            // declarations dispose the source and the signal registration when Main returns.
            using var stop = new CancellationTokenSource();
            Console.CancelKeyPress += (_, e) =>
            {
                // Setting Cancel keeps Ctrl+C from ending the process at once, so Main can still
                // log and shut down the Smux clients.
                e.Cancel = true;
                stop.Cancel();
            };
            // SIGTERM gets the same treatment, so a service stop takes the same shutdown path as
            // Ctrl+C.
            using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, e =>
            {
                e.Cancel = true;
                stop.Cancel();
            });

            // A failed start exits with code 1 and skips the client shutdowns below.
            if (!await StartAsync(settings))
                return 1;

            try
            {
                // Task.Delay with an infinite timeout only ends through the token; the
                // TaskCanceledException it then throws is the normal way out and is swallowed.
                await Task.Delay(Timeout.Infinite, stop.Token);
            }
            catch (TaskCanceledException)
            {
            }

            Log("Stopping");
            // The traffic server client is shut down first, then the controller client.
            await TrafficServerClient.Shutdown();
            await ControllerClient.Shutdown();
            return 0;
        }

        /// <summary>
        /// Starts the host with these settings; false when it can't run (the reason is logged).
        /// </summary>
        public static async Task<bool> StartAsync(Dictionary<string, string> settings)
        {
            // The telnet console speaks code page 437.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            OperationContext.Init(new AsyncLocalOperationContextProvider("IpsGateway"));
            // Every flow started from here carries the start's operation id, which the background
            // tasks (DoubleAsyncTask) need.
            OperationContext.OperationId = Guid.NewGuid().ToString();
            Logger.Init(new IpsConsoleLogger());

            // Nothing is logged before Logging.Level is set here, so every message of the start is
            // filtered by the configured level.
            Configuration.Settings = new IpsSettings(settings);
            Logging.Level = Configuration.Settings.LogLevel;
            // CreateDirectory does nothing when Data already exists.
            Directory.CreateDirectory("Data");

            settings.TryGetValue(ApiHostnameKey, out var apiHostname);
            settings.TryGetValue(ApiTokenIdKey, out var tokenIdText);
            settings.TryGetValue(ApiTokenSecretKey, out var tokenSecret);
            // TryGetValue leaves a missing key as null, which fails IsNullOrWhiteSpace or
            // Guid.TryParse. Example: API_TOKEN_ID=abc fails the parse, so the start logs the
            // error and returns false.
            if (string.IsNullOrWhiteSpace(apiHostname) || !Guid.TryParse(tokenIdText, out var tokenId) || string.IsNullOrWhiteSpace(tokenSecret))
            {
                LogError($"{ApiHostnameKey}, {ApiTokenIdKey} (a Guid) and {ApiTokenSecretKey} must be set");
                return false;
            }

            // The token is stored globally first, because ConnectTrafficServerAsync reads its Id
            // from ProjectData.Global.Token.
            ProjectData.Global.Token = new Token(apiHostname, null, tokenId, tokenSecret, null, "IpsGateway");
            CreateApiClients(ProjectData.Global.Token);
            // ServerTime takes ApiServerClient, so CreateApiClients has to run before this line.
            ServerTime.Init(new ServerTimeClient(ApiServerClient));

            // With no private address, FirstOrDefault gives null and ?. leaves MyIp null.
            MyIp = (await LocalIpCache.LocalIps.GetValueAsync()).FirstOrDefault()?.ToString();

            TrafficServerClient = new SmuxMessageClient(new SmuxTransportClient());
            ControllerClient = new SmuxMessageClient(new SmuxTransportClient());
            // The queue client is asked for each time it is needed and gets null whenever
            // TrafficServerClient is not connected.
            TrafficServerMessageExtensions.ConfigureQueueClient(() => Task.FromResult(TrafficServerClient.IsConnected ? TrafficServerClient : null));

            Ips = new IndoorPositioning();
            EventHandler = new Veltelio.IndoorPositioning.EventHandler();
            EventFx = new Veltelio.IndoorPositioning.EventFx();

            // The project: exactly one for this token (else the program exits), from the API or,
            // while it fails, from the offline cache.
            var project = ProjectData.Global.Project;
            try
            {
                // When this throws, TrafficServers stays empty, so ConnectTrafficServerAsync tries
                // nothing and logs no warning of its own.
                var trafficServer = await OfflineClients.UseLocalIfError(ApiServerClient.GetTrafficServerAsync(), "ApiServerClient.GetTrafficServerAsync");
                // Added with zero attempts; TryAdd ignores a host:port that is already listed.
                Configuration.TrafficServers.TryAdd($"{trafficServer.Hostname}:{trafficServer.Port}", 0);
            }
            catch (Exception ex)
            {
                LogWarning($"No traffic server from the API: {ex.Message}");
            }

            await Veltelio.IndoorPositioningSystem.Host.SmuxClient.TrafficServerMessageListener.AddListeners(TrafficServerClient);
            await ConnectTrafficServerAsync(project.ProjectId);

            Exception rehashError = null;
            // The handler copies a failure into rehashError, which is checked once RehashAsync has
            // been awaited.
            ProjectData.Global.RehashingFailed += (_, e) => rehashError = e.Exception;
            await ProjectData.Global.RehashAsync(new ProjectModifiedEventArgs(ProjectData.Global.ProjectModifiedTimestamp));
            // A project that fails to load stops the start, so Main exits with code 1.
            if (rehashError != null)
            {
                LogError($"Could not load project {project.Name}: {rehashError.Message}");
                return false;
            }

            try
            {
                // When the API and the offline fallback both fail, this only warns, and the host
                // runs without the alarms that were already active.
                EventHandler.InitializeAlarms(await OfflineClients.UseLocalIfError(
                    ApiProjectClient.GetActiveEventsAsync(project.ProjectId), "ApiProjectClient.GetActiveEventsAsync", project.ProjectId.ToString()));
            }
            catch (Exception ex)
            {
                LogWarning($"No active events from the API: {ex.Message}");
            }

            // The listeners and links: the backend, the receivers (ClimaxServer.StartListeners,
            // ClimaxDeviceAdmin.ScheduleConfiguring), the controller (ControllerDiscovery.StartDiscover
            // with the ControllerClient) and the telnet console.
            StartBackendLink();
            // The receivers and controller start only after the project and alarms are loaded; the
            // telnet console starts last.
            await StartReceiversAndControllerAsync(project.ProjectId);
            StartTelnetListener(settings);

            Log($"Started: project {project.Name} ({project.ProjectId}), {Ips.AllZones.Count} zones, {Ips.Trackers.Count} trackers, {Ips.AllBeacons.Count} beacons");
            return true;
        }

        /// <summary>
        /// The Unity API clients, signed in with the token at its hostname.
        /// </summary>
        private static void CreateApiClients(Token token)
        {
            // A throwaway service collection exists only to get an IHttpClientFactory; one
            // TokenAuthentication is shared by every client.
            var httpClientFactory = new ServiceCollection().AddHttpClient().BuildServiceProvider().GetRequiredService<IHttpClientFactory>();
            var authentication = new TokenAuthentication(token.Id, token.Secret);
            ApiUsersClient = new UsersClient(token.Hostname, httpClientFactory, authentication);
            ApiProjectClient = new ProjectsClient(token.Hostname, httpClientFactory, authentication);
            ApiDevicesClient = new DevicesClient(token.Hostname, httpClientFactory, authentication);
            ApiZonesClient = new ZonesClient(token.Hostname, httpClientFactory, authentication);
            ApiServerClient = new ServerClient(token.Hostname, httpClientFactory, authentication);
            ApiClientsClient = new ClientsClient(token.Hostname, httpClientFactory, authentication);
        }

        /// <summary>
        /// Connects the traffic server client to the first known server (host:port) that takes it,
        /// the least tried first; the transport keeps a link it got up.
        /// </summary>
        private static async Task ConnectTrafficServerAsync(Guid projectId)
        {
            // The list is copied with ToList before the loop updates the dictionary, and servers
            // are ordered by attempt count. Example: {a:2, b:0} tries b first, making it 1, then
            // a, making it 3, if b stays down.
            foreach (var server in Configuration.TrafficServers.OrderBy(s => s.Value).Select(s => s.Key).ToList())
            {
                // The attempt is counted before Connect, so it is recorded even when Connect
                // throws and ends the loop.
                Configuration.TrafficServers.AddOrUpdate(server, 1, (_, attempts) => attempts + 1);
                // Example: "host:5000" splits into "host" and "5000"; a port that is not a number
                // makes int.Parse throw.
                var hostAndPort = server.Split(':');
                await TrafficServerClient.Connect(new ConnectRequest
                {
                    Host = hostAndPort[0],
                    Port = int.Parse(hostAndPort[1]),
                    Token = ProjectData.Global.Token.Id.ToString(),
                    Type = AuthType.Ips,
                    ProjectId = projectId,
                    OnConnected = () =>
                    {
                        Log($"Connected to traffic server {server}");
                        return Task.CompletedTask;
                    },
                    OnDisconnected = (type, reason) =>
                    {
                        LogWarning($"Traffic server {server} disconnected: {type} {reason}");
                        return Task.CompletedTask;
                    }
                });
                // The loop stops at the first server that leaves the client connected.
                if (TrafficServerClient.IsConnected)
                    return;
            }

            // The warning appears only when there were servers to try and none connected.
            if (Configuration.TrafficServers.Any())
                LogWarning("No traffic server could be reached; telemetry is queued");
        }

        public static async Task<GetZoneChildrenResponse> GetCubeMapAsync()
        {
            var project = ProjectData.Global.Project;
            // The project zone id is looked up once and kept in ProjectData.Global, so later calls
            // go straight to the zone children.
            if (ProjectData.Global.ProjectZoneId == null)
            {
                var details = await OfflineClients.UseLocalIfError(ApiProjectClient.GetProjectDetailsAsync(project.ProjectId),
                    "ApiProjectClient.GetProjectDetailsAsync", project.ProjectId.ToString());
                ProjectData.Global.ProjectZoneId = details.ZoneId;
            }

            // Throws when the project details came back without a zone.
            var zoneId = ProjectData.Global.ProjectZoneId ?? throw new Exception($"Project {project.Name} has no zone");
            return await OfflineClients.UseLocalIfError(ApiZonesClient.GetZoneChildrenAsync(zoneId, "indoorpositioning,events"),
                "ApiZonesClient.GetZoneChildrenAsync", zoneId.ToString());
        }

        public static async Task<GetDevicesResponse> GetDevicesAsync()
        {
            var projectId = ProjectData.Global.Project.ProjectId;
            return await OfflineClients.UseLocalIfError(ApiProjectClient.GetDevicesAsync(projectId, "all"),
                "ApiProjectClient.GetDevicesAsync", projectId.ToString());
        }

        /// <summary>
        /// Reports an event state of a device, zone or project to the controller ("zone_event" with
        /// the event as base64 JSON) and to telemetry. A state already reported for the same
        /// guid and event is not sent again unless forced.
        /// </summary>
        public static async Task ReportAlarmToWorld(string id, string name, AlarmStateCodes eventState, GuidType guidType, Guid guid,
            AlarmTypeCodes eventType, ReportAlarmData data, ReportTarget target = ReportTarget.All, bool force = false)
        {
            // A state equal to the last one recorded for this guid and event type returns early;
            // force skips this check.
            if (!force && LastReported.TryGetValue((guid, eventType), out var last) && last == eventState)
                return;
            // The state is stored before any send, so a later identical state is skipped even when
            // this call reached no target.
            LastReported[(guid, eventType)] = eventState;

            Log($"Report {eventType} {eventState} on {guidType} {name} ({id}) to {target}");
            // The controller gets the event only while connected; otherwise it is not sent to the
            // controller.
            if (target.HasFlag(ReportTarget.Controller) && ControllerClient != null && ControllerClient.IsConnected)
            {
                // ZoneId is data.ZoneId, or the guid itself for a zone report. DeviceId is the
                // guid for a device report, otherwise the trigger device. Example: a zone report
                // with no data.ZoneId gets ZoneId = guid and DeviceId = data.TriggerDeviceId.
                var zoneEvent = new
                {
                    GuidType = guidType,
                    Guid = guid,
                    ZoneId = data?.ZoneId ?? (guidType == GuidType.Zone ? guid : (Guid?)null),
                    DeviceId = guidType == GuidType.Device ? guid : data?.TriggerDeviceId,
                    EventType = eventType,
                    EventState = eventState,
                    Data = data
                };
                // The message text is "zone_event " followed by the base64 of the event's UTF-8
                // JSON.
                await ControllerClient.SendMessage(new SmuxMessage
                {
                    OperationId = OperationContext.OperationId,
                    Message = "zone_event " + Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(zoneEvent)))
                });
            }

            // Unlike the controller branch, this does not check IsConnected; it only needs the
            // client to exist.
            if (target.HasFlag(ReportTarget.Telemetry) && TrafficServerClient != null)
            {
                // Null values in data become empty strings, so every property key is always
                // present.
                await TrafficServerClient.WriteTelemetry(new TelemetryInfo("IpsEvent")
                {
                    Properties = new Dictionary<string, string>
                    {
                        { "Id", id },
                        { "Name", name },
                        { "GuidType", guidType.ToString() },
                        { "Guid", guid.ToString() },
                        { "EventType", eventType.ToString() },
                        { "EventState", eventState.ToString() },
                        { "ZoneId", data?.ZoneId?.ToString() ?? "" },
                        { "TriggerZone", data?.TriggerZoneName ?? "" },
                        { "TriggerDeviceId", data?.TriggerDeviceId?.ToString() ?? "" }
                    }
                });
            }
        }

        /// <summary>
        /// Reports a malfunction of the host itself: on the tracker named by MALFUNCTION_TRACKER_MAC
        /// when there is one, else on the project.
        /// </summary>
        public static async Task ReportIpsMalfunctionToWorld(AlarmStateCodes eventState, AlarmTypeCodes eventType)
        {
            var mac = Configuration.Settings?.MalfunctionTrackerMac;
            // Falls back to the project when no MAC is set, the engine is missing, or the MAC is
            // not among the trackers.
            if (mac != null && Ips != null && Ips.Trackers.TryGetValue(mac, out var tracker))
            {
                // The zone id is null when the tracker has no current zone.
                await ReportAlarmToWorld(tracker.Id, tracker.Name, eventState, GuidType.Device, tracker.UnityDeviceId, eventType,
                    new ReportAlarmData { TriggerDeviceId = tracker.UnityDeviceId, ZoneId = tracker.Zone.Value?.Id });
                return;
            }

            var project = ProjectData.Global.Project;
            // ProjectZoneId stays null until GetCubeMapAsync has fetched it, and the report then
            // has no zone.
            await ReportAlarmToWorld(project.ProjectId.ToString(), project.Name, eventState, GuidType.Project, project.ProjectId, eventType,
                new ReportAlarmData { ZoneId = ProjectData.Global.ProjectZoneId });
        }

        /// <summary>
        /// Writes an entry in the host's log at the Unity API, in the background; a failure is only logged.
        /// </summary>
        public static Task LogToApi(ApiLogLevel level, string title, string details)
        {
            // Before CreateApiClients has run, the call does nothing and returns a completed task.
            if (ApiClientsClient == null)
                return Task.CompletedTask;

            // Task.Run keeps the HTTP call off the caller's path. Any exception is caught inside,
            // so the returned task does not fault.
            return Task.Run(async () =>
            {
                try
                {
                    await ApiClientsClient.CreateLogEntryAsync("self", new CreateLogEntryRequest
                    {
                        Level = level.ToString(),
                        Message = title,
                        Details = details
                    });
                }
                catch (Exception ex)
                {
                    LogWarning($"Could not log \"{title}\" to the API: {ex.Message}");
                }
            });
        }
    }
}
