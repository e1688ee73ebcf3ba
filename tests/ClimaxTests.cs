using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Stubs;
using Stubs.Unity;
using Veltelio.IndoorPositioningSystem.Host;
using Veltelio.IndoorPositioningSystem.Host.Utils.OperationContext;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.Tasks;
using Xunit;
using Program = Veltelio.IndoorPositioning.Program;

namespace Veltelio.Tests
{
    /// <summary>
    /// The receivers of the started host (fixture "Host"): the fixture's receiver stand-in, and
    /// short-lived ones each on a loopback address of its own, since the host tells receivers by address.
    /// </summary>
    internal static class ClimaxSetup
    {
        public const string ReceiverAddress = "127.0.0.2";
        /// <summary>The project's PWSR controller in stubs/unity-store.json, played by the fixture's receiver.</summary>
        public const string ReceiverMac = "001122334455";
        /// <summary>A second PWSR controller the fixture adds to the project.</summary>
        public const string OtherControllerMac = "0011223344AA";
        public static readonly Guid OtherControllerId = Guid.Parse("50000000-0000-0000-0000-0000000000aa");
        /// <summary>"Pull cord Room 101" of the store, a Climax device.</summary>
        public const string PullCord = "0012AB";
        public static readonly Guid PullCordId = Guid.Parse("40000000-0000-0000-0000-000000000005");
        public static readonly IPEndPoint Reports = new IPEndPoint(IPAddress.Loopback, 53076);
        public static readonly IPEndPoint Registration = new IPEndPoint(IPAddress.Loopback, 53077);
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        public static void AddController(UnityStore store) => store.Projects[0].Controllers.Add(new ProjectController
        {
            ControllerId = OtherControllerId, MacAddress = "00:11:22:33:44:AA", Model = ControllerModel.CloudviewPwsr
        });

        /// <summary>A report of a wearable button (type A): status flags, action (1 press, 2 report) and rssi.</summary>
        public static string Report(string device, int status, int action, int rssi) =>
            $"{device}A{status:X}{action:X2},0A,{status:X2},{action:X2},{rssi},12:00:00.000,14-12-2026";

        public static ClimaxStandIn Device(string address, string mac) => new ClimaxStandIn
        {
            Address = IPAddress.Parse(address), Mac = mac, ReportTo = Reports, RegisterTo = Registration
        };

        public static JObject Json(SmuxRecord record) => JObject.Parse(record.Json);

        /// <summary>
        /// Waits until the admin's first configuring run (20 s after the start) has taken the project's
        /// receivers and broadcast its search.
        /// </summary>
        public static async Task AdminHasRunAsync(InProcessHostFixture host) =>
            Assert.NotNull(await host.Receiver.WaitForRecordAsync("DISCOVERY 'SEARCH /panel FINDER/1.0'", TimeSpan.FromSeconds(45)));
    }

    [Collection("Host")]
    public class ClimaxTests
    {
        private readonly InProcessHostFixture _host;

        public ClimaxTests(InProcessHostFixture host)
        {
            _host = host;
        }

        [Fact]
        public async Task AReportIsAcked_AButtonPressRaisesTheAlarmAtTheControllerAndInTelemetry_AMalformedOneIsDropped()
        {
            await ControllerTests.LinkControllerAsync(_host, 10, "5.4.1");
            await using var device = ClimaxSetup.Device("127.0.0.4", "0011AABBCC04");

            var sent = DateTime.UtcNow;
            Assert.True(await device.SendReportAsync(ClimaxSetup.Report(ClimaxSetup.PullCord, 0, 1, 8), ClimaxSetup.Wait));
            // Presses and cancels sent together reach the controller in the order they came (the last a cancel).
            for (var i = 0; i < 3; i++)
                Assert.True(await device.SendReportAsync(ClimaxSetup.Report(ClimaxSetup.PullCord, 0, i % 2 == 0 ? 5 : 1, 8), ClimaxSetup.Wait));

            bool PatientSignal(SmuxRecord r) => r.TimeUtc >= sent && r.Verb == "zone_event" && ClimaxSetup.Json(r).Value<string>("Guid") == ClimaxSetup.PullCordId.ToString()
                && ClimaxSetup.Json(r).Value<int>("EventType") == (int)AlarmTypeCodes.PatientSignal;
            await _host.Controller.WaitForAsync(_ => _host.Controller.Records.Count(PatientSignal) >= 4, ClimaxSetup.Wait);
            Assert.Equal(new[] {AlarmStateCodes.On, AlarmStateCodes.Reset, AlarmStateCodes.On, AlarmStateCodes.Reset},
                _host.Controller.Records.Where(PatientSignal).Select(r => (AlarmStateCodes)ClimaxSetup.Json(r).Value<int>("EventState")));
            Assert.NotNull(await _host.Smux.WaitForAsync(r => HostSetup.IsTelemetry(r, "IpsEvent")
                && ClimaxSetup.Json(r)["Properties"].Value<string>("Guid") == ClimaxSetup.PullCordId.ToString()
                && ClimaxSetup.Json(r)["Properties"].Value<string>("EventType") == nameof(AlarmTypeCodes.PatientSignal), ClimaxSetup.Wait));

            // The tamper flag of a report raises sabotage, On.
            Assert.True(await device.SendReportAsync(ClimaxSetup.Report(ClimaxSetup.PullCord, 2, 2, 8), ClimaxSetup.Wait));
            var sabotage = await _host.Controller.WaitForAsync(r => r.TimeUtc >= sent && r.Verb == "zone_event"
                && ClimaxSetup.Json(r).Value<int>("EventType") == (int)AlarmTypeCodes.SabotageTriggered, ClimaxSetup.Wait);
            Assert.Equal(AlarmStateCodes.On, (AlarmStateCodes)ClimaxSetup.Json(sabotage).Value<int>("EventState"));

            Assert.False(await device.SendReportAsync("0012ABA001,0A,00,01", TimeSpan.FromSeconds(2)));
        }

        [Fact]
        public async Task MacRegistrationIsAnsweredOk()
        {
            await using var device = ClimaxSetup.Device("127.0.0.3", "0011AABBCC03");

            Assert.Equal("OK", await device.RegisterAsync());

            // A registration that comes in one segment with the line before it is answered too.
            using var tcp = new TcpClient(new IPEndPoint(IPAddress.Parse("127.0.0.3"), 0));
            await tcp.ConnectAsync(ClimaxSetup.Registration);
            await tcp.GetStream().WriteAsync(Encoding.ASCII.GetBytes("<OK>\r\nMAC:0011AABBCC03\r\n"));
            Assert.Equal("OK", await new StreamReader(tcp.GetStream(), Encoding.ASCII).ReadLineAsync().WaitAsync(ClimaxSetup.Wait));
        }

        [Fact]
        public async Task TheAdminFindsTheReceiverAndPointsItAtThisHost()
        {
            await ClimaxSetup.AdminHasRunAsync(_host);
            // The search's answer comes in after the run has looked for receivers to configure, so the
            // next run (every 2 minutes) configures it: poke that run now.
            var admin = typeof(Program).Assembly.GetType("Veltelio.IndoorPositioningSystem.Host.ClimaxServer.ClimaxDeviceAdmin");
            var configure = (DoubleAsyncTask)admin.GetField("Configure", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            using (new DisposableOperationId())
                configure.Poke();

            var receiver = _host.Receiver;
            var srp = await receiver.WaitForRecordAsync("HTTP srp.htm", ClimaxSetup.Wait);
            Assert.Contains($"srp_en=1 srp_url={Program.MyIp}:53077", srp);
            Assert.NotNull(await receiver.WaitForRecordAsync($"TCP MAC:{ClimaxSetup.ReceiverMac} -> OK", ClimaxSetup.Wait));
            Assert.NotNull(await receiver.WaitForRecordAsync($"TCP <- SNIFU:PROG,1111,{ClimaxSetup.ReceiverMac}@{Program.MyIp}:53076", ClimaxSetup.Wait));
            Assert.NotNull(await receiver.WaitForRecordAsync("TCP <- SNIFF:PROG,1111,1", ClimaxSetup.Wait));

            // A panel report from the receiver's address under another MAC: the host configures the
            // receiver again, and the sniffer settings go over the link it registered anew.
            var configured = receiver.Records.Count;
            await using var replaced = ClimaxSetup.Device(ClimaxSetup.ReceiverAddress, "0011AABBCC99");
            Assert.True(await replaced.SendReportAsync("AABBCCF003,0F,00,03,5,12:00:00.000,14-12-2026", ClimaxSetup.Wait));
            Assert.True(await DoorHost.UntilAsync(() => receiver.Records.Skip(configured).Any(r => r.StartsWith("TCP <- SNIFF:PROG,1111,1"))),
                string.Join("\n", receiver.Records.Skip(configured)));
        }

        [Fact]
        public async Task ControllerStateAndDeviceStateChangesReachTheTrafficServer()
        {
            await ClimaxSetup.AdminHasRunAsync(_host);
            await using var controller = ClimaxSetup.Device("127.0.0.5", ClimaxSetup.OtherControllerMac);
            await using var device = ClimaxSetup.Device("127.0.0.6", "0011AABBCC06");

            Assert.Equal("OK", await controller.RegisterAsync());
            Assert.NotNull(await _host.Smux.WaitForAsync(r => r.Verb == "controller_state_changed"
                && ClimaxSetup.Json(r).Value<string>("Id") == ClimaxSetup.OtherControllerId.ToString()
                && ClimaxSetup.Json(r).Value<string>("LocalIp") == "127.0.0.5", ClimaxSetup.Wait));

            Assert.True(await device.SendReportAsync(ClimaxSetup.Report(ClimaxSetup.PullCord, 0, 2, 3), ClimaxSetup.Wait));
            Assert.NotNull(await _host.Smux.WaitForAsync(r => r.Verb == "device_state_changed"
                && ClimaxSetup.Json(r).Value<string>("DeviceId") == ClimaxSetup.PullCordId.ToString()
                && ClimaxSetup.Json(r).Value<int?>("SignalStrength") == 3, TimeSpan.FromSeconds(25)));
        }
    }
}
