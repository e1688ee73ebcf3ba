using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Stubs;
using Veltelio.IndoorPositioning;
using Veltelio.IndoorPositioningSystem.Host;
using Veltelio.IndoorPositioningSystem.Host.SmuxClient;
using Veltelio.UnityWebService.Client;
using Xunit;
using Program = Veltelio.IndoorPositioning.Program;

namespace Veltelio.Tests
{
    /// <summary>
    /// What the traffic server (the fixture's smux stand-in) sends the started host (fixture "Host").
    /// </summary>
    [Collection("Host")]
    public class TrafficServerTests
    {
        private readonly InProcessHostFixture _host;

        public TrafficServerTests(InProcessHostFixture host)
        {
            _host = host;
        }

        /// <summary>
        /// The event type is fixed to PatientSignal; only the guid type, the guid and the state
        /// vary between calls.
        /// </summary>
        private static string ZoneEvent(GuidType guidType, Guid guid, AlarmStateCodes eventState) =>
            "zone_event " + JsonConvert.SerializeObject(new { GuidType = guidType, Guid = guid, EventType = AlarmTypeCodes.PatientSignal, EventState = eventState });

        /// <summary>
        /// Waits for a reply with the given verb, no older than since, whose JSON body has Ok true.
        /// Callers assert the result is not null.
        /// </summary>
        private Task<SmuxRecord> Answered(string verb, DateTime since) =>
            _host.Smux.WaitForAsync(r => r.TimeUtc >= since && r.Verb == verb && ClimaxSetup.Json(r).Value<bool>("Ok"), ClimaxSetup.Wait);

        [Fact]
        public async Task AnEventReachesTheController_AStreamingSessionGetsTheTrackersSignalsUntilStopped_AndAModifiedProjectIsRehashed()
        {
            // The zone_event sent next must be passed on to the linked controller with the same
            // Guid and EventState.
            await ControllerTests.LinkControllerAsync(_host, 10, "5.4.1");
            var sent = DateTime.UtcNow;
            _host.Smux.Send(ZoneEvent(GuidType.Zone, HostSetup.Room102, AlarmStateCodes.Reset));
            Assert.NotNull(await _host.Controller.WaitForAsync(r => r.TimeUtc >= sent && r.Verb == "zone_event"
                && ClimaxSetup.Json(r).Value<string>("Guid") == HostSetup.Room102.ToString()
                && ClimaxSetup.Json(r).Value<int>("EventState") == (int)AlarmStateCodes.Reset, ClimaxSetup.Wait));

            var session = Guid.NewGuid();
            // Only ipsstream messages ending in this session's id count, so streams from any other
            // session are ignored.
            bool Streamed(SmuxRecord r) => r.Verb == "ipsstream" && r.Message.EndsWith(" " + session);
            _host.Smux.Send("start_streaming_request " + JsonConvert.SerializeObject(new StartStreamingRequest
            {
                SessionId = session, Duration = TimeSpan.FromMinutes(5), Targets = new List<StreamingTarget>
                {
                    new StreamingTarget { DeviceId = Program.Ips.Trackers[HostSetup.Tracker].UnityDeviceId, Type = new List<StreamingTarget.ListenType> { StreamingTarget.ListenType.SignalUpdate } }
                }
            }));
            Assert.NotNull(await Answered("start_streaming_response", sent));
            await HostEngineTests.Signal(HostSetup.BeaconRoom101, -60);
            Assert.NotNull(await _host.Smux.WaitForAsync(r => Streamed(r) && r.Message.StartsWith("ipsstream SignalUpdate "), ClimaxSetup.Wait));

            _host.Smux.Send("stop_streaming_request " + JsonConvert.SerializeObject(new StopStreamingRequest { SessionId = session }));
            var stopped = await Answered("stop_streaming_response", sent);
            Assert.NotNull(stopped);
            // After the stop reply, another signal is fed and given a second to arrive. No
            // streamed record may be newer than the stop reply.
            await HostEngineTests.Signal(HostSetup.BeaconRoom101, -60);
            await Task.Delay(1000);
            Assert.DoesNotContain(_host.Smux.Records, r => r.TimeUtc > stopped.TimeUtc && Streamed(r));

            var modified = DateTime.UtcNow;
            // One project-modified notification must produce both a receipt record and a rehash
            // record, each no older than the notification.
            _host.Smux.Send("notify_update_property " + JsonConvert.SerializeObject(new NotifyUpdateProperty { Data = true }));
            Assert.NotNull(await _host.Smux.WaitForAsync(r => r.TimeUtc >= modified && HostSetup.IsTelemetry(r, "ProjectModifiedRecived"), ClimaxSetup.Wait));
            Assert.NotNull(await _host.Smux.WaitForAsync(r => r.TimeUtc >= modified && HostSetup.IsTelemetry(r, "RehashingProject"), ClimaxSetup.Wait));
        }

        [Fact]
        public async Task AnEventOnAGuidTypeWithoutEventStatesIsIgnoredAndLogged()
        {
            var user = Guid.NewGuid();
            // Console output is swapped for a synchronized writer so that Logged can read it while
            // the host writes to it.
            var console = Console.Out;
            var log = new StringWriter();
            var synchronized = TextWriter.Synchronized(log);
            string Logged() { lock (synchronized) return log.ToString(); } // the writer's methods lock it too
            Console.SetOut(synchronized);
            try
            {
                await ControllerTests.LinkControllerAsync(_host, 10, "5.4.1");
                _host.Smux.Send(ZoneEvent(GuidType.User, user, AlarmStateCodes.On));
                var until = DateTime.UtcNow + ClimaxSetup.Wait;
                // Polls every 50 ms until the warning for this user appears or ClimaxSetup.Wait
                // runs out. Whichever happens, the finally restores the original console.
                while (!Logged().Contains($"from the traffic server on a User ({user}) ignored") && DateTime.UtcNow < until)
                    await Task.Delay(50);
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains($"WARN  Event PatientSignal On from the traffic server on a User ({user}) ignored", Logged());
            await Task.Delay(500);
            Assert.DoesNotContain(_host.Controller.Records, r => r.Decoded.Contains(user.ToString()));
        }
    }
}
