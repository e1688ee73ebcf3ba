using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Stubs;
using Veltelio.UnityWebService.Client;
using Veltelio.UnityWebService.Client.Utils;
using Xunit;

namespace Veltelio.Tests
{
    /// <summary>
    /// The Unity stand-in on a free port with stubs/unity-store.json, and the HttpClient factory the clients take.
    /// </summary>
    public class UnityStandInFixture : IAsyncLifetime
    {
        /// <summary>
        /// Ids the tests expect to find in the store file; they must match its contents.
        /// </summary>
        public static readonly Guid ProjectId = Guid.Parse("20000000-0000-0000-0000-000000000001");
        public static readonly Guid ProjectZoneId = Guid.Parse("30000000-0000-0000-0000-000000000001");
        public static readonly Guid Room101 = Guid.Parse("30000000-0000-0000-0000-000000000003");
        public static readonly Guid TrackerId = Guid.Parse("40000000-0000-0000-0000-000000000004");

        public UnityStandIn Unity { get; private set; }
        /// <summary>
        /// A service collection with nothing but AddHttpClient, built only to obtain an
        /// IHttpClientFactory.
        /// </summary>
        public IHttpClientFactory Factory { get; } = new ServiceCollection().AddHttpClient().BuildServiceProvider().GetRequiredService<IHttpClientFactory>();
        public IAuthenticationProvider Token { get; } = new TokenAuthentication(Guid.Parse("1a000000-0000-0000-0000-000000000001"), "token-secret");

        /// <summary>
        /// xUnit runs this before the class's first test. The store file is read from the test
        /// output directory, so it must be copied there at build.
        /// </summary>
        public async Task InitializeAsync() => Unity = await UnityStandIn.StartAsync(Path.Combine(AppContext.BaseDirectory, "unity-store.json"));

        public async Task DisposeAsync() => await Unity.DisposeAsync();
    }

    public class UnityClientTests : IClassFixture<UnityStandInFixture>
    {
        private readonly UnityStandInFixture _f;

        public UnityClientTests(UnityStandInFixture fixture)
        {
            _f = fixture;
        }

        [Fact]
        public async Task Users_the_signed_in_user_has_its_one_project_with_controllers()
        {
            var users = new UsersClient(_f.Unity.BaseUrl, _f.Factory, _f.Token);

            var projects = (await users.GetUserProjectsAsync("self", "controllers-all", false)).Projects;

            var project = Assert.Single(projects);
            Assert.Equal(UnityStandInFixture.ProjectId, project.ProjectId);
            Assert.Equal("Sunset Care Home", project.Name);
            Assert.Equal(ControllerModel.CloudviewPwsr, Assert.Single(project.Controllers).Model);
        }

        [Fact]
        public async Task Projects_event_parameters_filtered_devices_and_configuration()
        {
            // The clients in this class use several authentication kinds: token, basic,
            // application and client-device.
            var projects = new ProjectsClient(_f.Unity.BaseUrl, _f.Factory, new BasicAuthentication("ips-sunset", "ips-password"));

            var parameter = Assert.Single((await projects.GetProjectEventParametersAsync(UnityStandInFixture.ProjectId, hasSettings: true)).Parameters);
            var devices = await projects.GetDevicesAsync(UnityStandInFixture.ProjectId);
            var configuration = await projects.GetConfigurationAsync(UnityStandInFixture.ProjectId);

            Assert.Equal(AlarmTypeCodes.WanderingAlarm, parameter.AlarmType);
            var timer = Assert.Single(parameter.ActiveTimers);
            // TimerDays is a flags value, so each day is tested on its own with HasFlag.
            Assert.True(timer.Days.HasFlag(TimerDays.Monday) && !timer.Days.HasFlag(TimerDays.Sunday));
            // DeviceSets is a list of sets; the only set must hold only the tracker.
            Assert.Equal(UnityStandInFixture.TrackerId, timer.DeviceSets.Single().Single());
            Assert.Equal(6, devices.Devices.Count);
            Assert.Equal(-70, devices.Devices.Single(d => d.Name == "Beacon Corridor").WanderingDetection.SignalThreshold);
            Assert.Equal(StickyMode.Residence, configuration.IpsSettings.StickyRooms);
        }

        [Fact]
        public async Task Zones_children_carry_cube_maps_and_presence_and_assistance_are_put()
        {
            var zones = new ZonesClient(_f.Unity.BaseUrl, _f.Factory, new ApplicationAuthentication("application-key"));

            var children = (await zones.GetZoneChildrenAsync(UnityStandInFixture.ProjectZoneId)).Children;
            await zones.UpdateZonePresenceAsync(UnityStandInFixture.Room101, new UpdateZonePresenceRequest { DeviceId = UnityStandInFixture.TrackerId, IsPresent = true });
            await zones.UpdateZoneAssistanceAsync(UnityStandInFixture.Room101, new UpdateZoneAssistanceRequest());

            Assert.Equal(5, children.Count);
            var room = children.Single(z => z.ZoneId == UnityStandInFixture.Room101);
            Assert.Equal(ZoneType.Residence, room.Type);
            Assert.Equal(4, Assert.Single(room.IndoorPositioning.CubeMap).Width);
            Assert.Contains(room.AvailableEvents, e => e.EventCode == AlarmTypeCodes.PatientSignal);
            var put = _f.Unity.Records.Single(r => r.Method == "PUT" && r.Path == $"/zones/{UnityStandInFixture.Room101}/presence");
            Assert.Equal(UnityStandInFixture.TrackerId, put.BodyAs<UpdateZonePresenceRequest>().DeviceId);
        }

        [Fact]
        public async Task Server_time_version_config_and_traffic_server()
        {
            var server = new ServerClient(_f.Unity.BaseUrl, _f.Factory, new ClientDeviceAuthentication("ips-service"));

            var before = DateTime.UtcNow;
            // The local clock read before and after the call brackets the server time, shifted by
            // the 5 s offset and widened by half a second on each side. For example, before = t
            // and after = t + 0.2 s accept anything from t + 4.5 s to t + 5.7 s.
            var time = await server.GetServerUtcTimeAsync();
            var after = DateTime.UtcNow;
            var version = await server.GetServerVersionAsync();
            var config = await server.GetServerConfigAsync();
            var traffic = await server.GetTrafficServerAsync();

            // The store puts the server's clock 5 s ahead.
            Assert.InRange(time.ServerTime, before.AddSeconds(4.5), after.AddSeconds(5.5));
            Assert.Equal("7.4.0-standin", version.Version);
            Assert.Equal("stand-in", config.Settings["Environment"]);
            Assert.Equal(("127.0.0.1", 5083), (traffic.Hostname, traffic.Port));
        }

        [Fact]
        public async Task Clients_log_telemetry_status_and_a_raised_event_reach_the_server()
        {
            var clients = new ClientsClient(_f.Unity.BaseUrl, _f.Factory, _f.Token);
            // Set once on this client, before its four calls.
            clients.UseParentOperationId("parent-op");

            await clients.CreateLogEntryAsync("ips", new CreateLogEntryRequest { Level = "Error", Message = "Overlapping cubes" });
            await clients.CreateEventTelemetryAsync("ips", new CreateEventTelemetryRequest { Name = "RehashingComplete" });
            await clients.ReportStatusAsync("ips", new ReportStatusRequest { Status = "running" });
            await clients.RaiseEventAsync("ips", new RaiseEventRequest { EventType = AlarmTypeCodes.WanderingAlarm, EventState = AlarmStateCodes.On, ZoneId = UnityStandInFixture.Room101 });
            // A separate projects client reads the active events back, to show the raised event
            // was stored.
            var active = await new ProjectsClient(_f.Unity.BaseUrl, _f.Factory, _f.Token).GetActiveEventsAsync(UnityStandInFixture.ProjectId);

            // Requests under /clients/ips/ are kept in the order they were sent. Stripping the
            // prefix leaves the endpoint, so "/clients/ips/telemetry/events" gives
            // "telemetry/events".
            var sent = _f.Unity.Records.Where(r => r.Path.StartsWith("/clients/ips/")).ToList();
            Assert.Equal(new[] { "logentries", "telemetry/events", "status", "events" }, sent.Select(r => r.Path.Substring("/clients/ips/".Length)));
            Assert.Equal("Overlapping cubes", sent[0].BodyAs<CreateLogEntryRequest>().Message);
            // One fresh operation id per call, and the parent id set on the client.
            Assert.All(sent, r => Assert.Single(r.OperationIds));
            // A distinct count equal to the total means no two calls shared an operation id.
            Assert.Equal(sent.Count, sent.Select(r => r.OperationIds[0]).Distinct().Count());
            Assert.All(sent, r => Assert.Equal("parent-op", r.ParentOperationId));
            Assert.Contains(active.Alarms, a => a.EventType == AlarmTypeCodes.WanderingAlarm && a.ZoneId == UnityStandInFixture.Room101);
        }

        [Fact]
        public async Task Devices_firmware_information_is_put()
        {
            var devices = new DevicesClient(_f.Unity.BaseUrl, _f.Factory, _f.Token);

            await devices.UpdateInformationAsync(new UpdateDevicesInformationRequest
            {
                DeviceInformation = new[] { new DeviceInformation { DeviceId = UnityStandInFixture.TrackerId, FirmwareVersion = "2.1.7" } }
            });

            // Exactly one PUT to /devices/information must have been recorded. Its body is
            // deserialized to check the one entry sent.
            var put = _f.Unity.Records.Single(r => r.Method == "PUT" && r.Path == "/devices/information");
            var info = Assert.Single(put.BodyAs<UpdateDevicesInformationRequest>().DeviceInformation);
            Assert.Equal((UnityStandInFixture.TrackerId, "2.1.7"), (info.DeviceId, info.FirmwareVersion));
        }

        [Fact]
        public async Task A_wrong_token_gets_401_as_ActiveApiException()
        {
            var users = new UsersClient(_f.Unity.BaseUrl, _f.Factory, new TokenAuthentication(Guid.Parse("1a000000-0000-0000-0000-000000000001"), "wrong-secret"));

            // The wrong secret with the right id must come back as an ActiveApiException carrying
            // the HTTP status, not as an empty result.
            var error = await Assert.ThrowsAsync<ActiveApiException>(() => users.GetUserProjectsAsync("self", "controllers-all", false));

            Assert.Equal(401, error.StatusCode);
        }
    }
}
