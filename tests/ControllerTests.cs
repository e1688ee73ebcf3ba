using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Stubs;
using Veltelio.IndoorPositioningSystem.Host;
using Veltelio.IndoorPositioningSystem.Host.SmuxClient;
using Veltelio.SmuxClient.Contracts;
using Veltelio.UnityWebService.Client;
using Xunit;
using Program = Veltelio.IndoorPositioning.Program;

namespace Veltelio.Tests
{
    /// <summary>
    /// The controller of the started host (fixture "Host"): announced on the discovery group (this
    /// machine), then linked to the fixture's controller stand-in.
    /// </summary>
    [Collection("Host")]
    public class ControllerTests
    {
        private readonly InProcessHostFixture _host;

        public ControllerTests(InProcessHostFixture host)
        {
            _host = host;
        }

        /// <summary>
        /// Announces the controller at 127.0.0.1 (as a controller does, again and again) until discovery
        /// has it with this build, then waits for the host's controller link.
        /// </summary>
        internal static async Task LinkControllerAsync(InProcessHostFixture host, int priority, string build)
        {
            var until = DateTime.UtcNow.AddSeconds(10);
            while (!(ControllerDiscovery.Controllers.TryGetValue("127.0.0.1", out var found) && found.Version == build) && DateTime.UtcNow < until)
            {
                await ControllerStandIn.AnnounceAsync(new IPEndPoint(IPAddress.Loopback, 19656), "127.0.0.1", priority, build);
                await Task.Delay(200);
            }

            Assert.Equal(build, ControllerDiscovery.Controllers["127.0.0.1"].Version);
            Assert.NotNull(await host.Controller.WaitForAsync(r => r.Verb == "connect", TimeSpan.FromSeconds(10)));
            while (!Program.ControllerClient.IsConnected && DateTime.UtcNow < until.AddSeconds(5))
                await Task.Delay(100);
        }

        /// <summary>
        /// Two controllers announced: the host links to the lower priority number (a second stand-in on
        /// 127.0.0.3), and to the other (the fixture's, 127.0.0.1) once that one stops answering. The
        /// controller that went away is tried again first, ControllerRetry (30 s) after its last try.
        /// </summary>
        [Fact]
        public async Task TheHostLinksToTheBestAnnouncedController_AndToTheNextWhenItStopsAnswering()
        {
            const string bestIp = "127.0.0.3";
            async Task<bool> LinkedToAsync(string ip, TimeSpan wait)
            {
                var until = DateTime.UtcNow + wait;
                while (!(Program.ControllerClient.IsConnected && (await Program.ControllerClient.GetCurrentConnection())?.Host == ip) && DateTime.UtcNow < until)
                    await Task.Delay(100);
                return DateTime.UtcNow < until;
            }

            using var best = new SmuxStandIn(HostSetup.TokenId);
            best.Start(_host.Controller.Port, IPAddress.Parse(bestIp));
            try
            {
                await LinkControllerAsync(_host, 10, "5.4.1");
                var until = DateTime.UtcNow.AddSeconds(10);
                while (!ControllerDiscovery.Controllers.ContainsKey(bestIp) && DateTime.UtcNow < until)
                {
                    await ControllerStandIn.AnnounceAsync(new IPEndPoint(IPAddress.Loopback, 19656), bestIp, 5, "5.4.2-h5");
                    await Task.Delay(200);
                }

                // The fixture's controller ends the link (a reason the transport does not retry): the
                // host chooses again among the two it knows.
                _host.Controller.CloseClients(DisconnectReason.YouToldMeTo);
                Assert.True(await LinkedToAsync(bestIp, TimeSpan.FromSeconds(15)));

                best.Stop();
                Assert.True(await LinkedToAsync("127.0.0.1", TimeSpan.FromSeconds(45)));
            }
            finally
            {
                ControllerDiscovery.Controllers.TryRemove(bestIp, out _);
            }
        }

        [Fact]
        public async Task AZoneEventRequestIsAckedWithItsSequence_AndASyncReplaysTheZoneStates()
        {
            await LinkControllerAsync(_host, 10, "5.4.1");
            var request = new ZoneEventRequest
            {
                ZoneId = HostSetup.Room101, EventType = AlarmTypeCodes.PatientSignal, EventState = AlarmStateCodes.On, SequenceNumberForAck = "42"
            };

            _host.Controller.Send("zone_event_request " + JsonConvert.SerializeObject(request));
            Assert.NotNull(await _host.Controller.WaitForAsync(r => r.Message == "ack_request 42", ClimaxSetup.Wait));

            var syncSent = DateTime.UtcNow;
            _host.Controller.Send("zone_event_sync");
            Assert.NotNull(await _host.Controller.WaitForAsync(r => r.TimeUtc >= syncSent && r.Verb == "zone_event"
                && ClimaxSetup.Json(r).Value<string>("ZoneId") == HostSetup.Room101.ToString()
                && ClimaxSetup.Json(r).Value<int>("EventType") == (int)AlarmTypeCodes.PatientSignal
                && ClimaxSetup.Json(r).Value<int>("EventState") == (int)AlarmStateCodes.On, ClimaxSetup.Wait));
        }
    }
}
