/*
 * Tests the positioning host in two ways: as a separate dotnet process configured through
 * environment variables and watched through its merged output, and inside the test process through
 * Program.StartAsync with one shared fixture. HostSetup builds the settings and a per-test copy of
 * the store file whose traffic server points at the local SmuxStandIn, so every host reports to a
 * port the test listens on. HostStartTests check start and stop messages, exit codes, and the
 * records kept by the smux and Unity servers. HostEngineTests drive Program.Ips of the shared host
 * directly with signals, zone filtering, multilateration and heat map output. Both test classes
 * are in the "Host" xunit collection, so their tests do not run in parallel with each other.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stubs;
using Stubs.Unity;
using Veltelio.IndoorPositioning;
using Veltelio.IndoorPositioningSystem.Host.Utils.OperationContext;
using Veltelio.UnityWebService.Client;
using Xunit;
using Program = Veltelio.IndoorPositioning.Program;

namespace Veltelio.Tests
{
    /// <summary>
    /// The host's settings against the stand-ins: the Unity token of stubs/unity-store.json.
    /// </summary>
    internal static class HostSetup
    {
        /// <summary>
        /// The same id goes to the host as its API token id and to every SmuxStandIn built in these
        /// tests, so both sides use the same token.
        /// </summary>
        public const string TokenId = "1a000000-0000-0000-0000-000000000001";
        /// <summary>
        /// The engine tests compare zone ids from Program.Ips against these; a reading from
        /// BeaconRoom101 is expected to place the tracker in Room101, and the same holds for
        /// Room102.
        /// </summary>
        public static readonly Guid Room101 = Guid.Parse("30000000-0000-0000-0000-000000000003");
        public static readonly Guid Room102 = Guid.Parse("30000000-0000-0000-0000-000000000004");
        /// <summary>
        /// Key into Program.Ips.Trackers and the Id of every signal update sent by
        /// HostEngineTests.Signal.
        /// </summary>
        public const string Tracker = "A1B2C3D4E5F0";
        public const string BeaconRoom101 = "A1B2C3D4E501";
        public const string BeaconRoom102 = "A1B2C3D4E502";

        public static Dictionary<string, string> Settings(UnityStandIn unity) => new Dictionary<string, string>
        {
            { Program.ApiHostnameKey, unity.BaseUrl },
            { Program.ApiTokenIdKey, TokenId },
            { Program.ApiTokenSecretKey, "token-secret" },
            { "LOG_LEVEL", "normal" },
            { "INTERVAL", "0" },
            { "TIME_FRAME", "2" },
            { "PRESENCE_TIME", "2" },
            // The receivers' broadcast and the controllers' discovery stay on this machine; the
            // backend and the console get addresses of their own.
            { "CLIMAX_BROADCAST_ADDRESS", ClimaxSetup.ReceiverAddress },
            { "DISCOVERY_GROUP", "127.0.0.1" },
            { "BELRETOR_HOSTNAME", $"127.0.{Random.Shared.Next(2, 255)}.{Random.Shared.Next(1, 255)}" },
            { "TELNET_PORT", "0" },
        };

        /// <summary>
        /// A copy of stubs/unity-store.json in dir, with the traffic server at the smux stand-in.
        /// </summary>
        public static string WriteStore(string dir, int smuxPort, Action<UnityStore> change = null)
        {
            // The template is read from the test output directory, so it must be copied there with
            // the build; each test writes its own copy into dir, so changes never reach the
            // template.
            var store = JsonConvert.DeserializeObject<UnityStore>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "unity-store.json")));
            store.TrafficServer.Hostname = "127.0.0.1";
            store.TrafficServer.Port = smuxPort;
            // The callback runs after the traffic server fields are set, so it can still override
            // them; a null callback is skipped.
            change?.Invoke(store);
            var file = Path.Combine(dir, "unity-store.json");
            // The copy keeps the name unity-store.json and sits in the directory that
            // HostStartTests also use as the host's working directory.
            File.WriteAllText(file, JsonConvert.SerializeObject(store));
            return file;
        }

        public static string NewDirectory()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each test gets its own
            // folder.
            var dir = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The &amp;&amp; short-circuit means the body is parsed only for telemetry records; a body
        /// without a Title gives null and does not match.
        /// </summary>
        public static bool IsTelemetry(SmuxRecord record, string title) =>
            record.Verb == "telemetry" && JObject.Parse(record.Json).Value<string>("Title") == title;
    }

    /// <summary>
    /// The host run as its own process (dotnet Veltelio.dll), as the README starts it.
    /// </summary>
    internal sealed class HostProcess : IDisposable
    {
        private readonly Process _process;
        /// <summary>
        /// Holds stdout and stderr lines in arrival order; the two reader callbacks can enqueue
        /// from different threads, which ConcurrentQueue allows.
        /// </summary>
        private readonly ConcurrentQueue<string> _lines = new ConcurrentQueue<string>();

        public HostProcess(string workingDirectory, Dictionary<string, string> environment)
        {
            // The assembly path is quoted so that a path with spaces stays one argument.
            var start = new ProcessStartInfo("dotnet", $"\"{typeof(Program).Assembly.Location}\"")
            {
                WorkingDirectory = workingDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            // Each setting becomes an environment variable of the child and replaces an inherited
            // variable of the same name.
            foreach (var setting in environment)
                start.Environment[setting.Key] = setting.Value;
            _process = new Process { StartInfo = start };
            // A null Data marks the end of that stream and is not stored.
            _process.OutputDataReceived += (_, e) => { if (e.Data != null) _lines.Enqueue(e.Data); };
            _process.ErrorDataReceived += (_, e) => { if (e.Data != null) _lines.Enqueue(e.Data); };
            _process.Start();
            // Asynchronous reading can begin only after Start; from here on, the handlers above
            // fill _lines.
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        /// <summary>
        /// A snapshot of the lines seen so far, used as the failure message of assertions.
        /// </summary>
        public string Output => string.Join("\n", _lines);

        /// <summary>
        /// Polls every 50 ms and scans the whole queue each time, so a line logged before the call
        /// also counts. Returns false on timeout instead of throwing.
        /// </summary>
        public async Task<bool> WaitForLineAsync(Func<string, bool> match, TimeSpan timeout)
        {
            var until = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < until)
            {
                if (_lines.Any(match))
                    return true;
                await Task.Delay(50);
            }

            return false;
        }

        /// <summary>Sends SIGTERM, as a service manager stops the host.</summary>
        public void Terminate() => Process.Start("kill", $"-TERM {_process.Id}")!.WaitForExit();

        /// <summary>
        /// Returns null when the timeout finishes first. The parameterless WaitForExit then also
        /// waits for the redirected output to be fully read, so Output holds the final lines when a
        /// test checks it.
        /// </summary>
        public async Task<int?> WaitForExitAsync(TimeSpan timeout)
        {
            var exited = _process.WaitForExitAsync();
            if (await Task.WhenAny(exited, Task.Delay(timeout)) != exited)
                return null;
            _process.WaitForExit();
            return _process.ExitCode;
        }

        /// <summary>
        /// Kills the whole process tree only if it is still running, waits up to 10 seconds, then
        /// releases the handle.
        /// </summary>
        public void Dispose()
        {
            if (!_process.HasExited)
            {
                _process.Kill(true);
                _process.WaitForExit(10000);
            }

            _process.Dispose();
        }
    }

    [Collection("Host")] // the started hosts share the receivers' fixed ports with the fixture's host
    public class HostStartTests
    {
        /// <summary>
        /// One limit for every wait on a started host.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);

        [Fact]
        public async Task StartLoadsTheProject_ReportsTheRehash_AndUsesCachedAnswersWhileUnityIsDown()
        {
            var dir = HostSetup.NewDirectory();
            using var smux = new SmuxStandIn(HostSetup.TokenId);
            smux.Start();
            // The Unity server serves the store whose traffic server is the smux port, so the
            // host's telemetry ends up in smux.Records.
            var unity = await UnityStandIn.StartAsync(HostSetup.WriteStore(dir, smux.Port));
            Dictionary<string, string> settings;
            try
            {
                settings = HostSetup.Settings(unity);
                using (var host = new HostProcess(dir, settings))
                {
                    Assert.True(await host.WaitForLineAsync(l => l.Contains("Started: project Sunset Care Home") && l.Contains("5 zones, 1 trackers, 3 beacons"), Wait), host.Output);
                    Assert.NotNull(await smux.WaitForAsync(r => HostSetup.IsTelemetry(r, "RehashingProject"), Wait));

                    // A clean stop must give exit code 0 and log "Stopping".
                    host.Terminate();
                    Assert.Equal(0, await host.WaitForExitAsync(Wait));
                    Assert.Contains("Stopping", host.Output);
                }
            }
            finally
            {
                // The Unity server stops even when an assertion fails, which leaves the host of
                // the second start with no Unity API.
                await unity.DisposeAsync();
            }

            // Unity is down now: the second start runs on the answers cached in Data/OfflineAPI.
            using (var host = new HostProcess(dir, settings))
            {
                // Same directory and settings as the first start, so that host's working directory
                // holds what the first run left there.
                Assert.True(await host.WaitForLineAsync(l => l.Contains("Started: project Sunset Care Home") && l.Contains("5 zones, 1 trackers, 3 beacons"), Wait), host.Output);
                Assert.Contains("we use locally cached response", host.Output);
                // The smux server stays up across both hosts and keeps every record, so the count
                // of RehashingProject telemetry reaches 2 only when each start sent one.
                Assert.NotNull(await smux.WaitForAsync(_ => smux.Records.Count(r => HostSetup.IsTelemetry(r, "RehashingProject")) == 2, Wait));
            }

            // Reached only if every assertion passed.
            Directory.Delete(dir, true);
        }

        [Fact]
        public async Task StartWithTwoProjectsLogsWhyAndExitsWithOne()
        {
            var dir = HostSetup.NewDirectory();
            // The first project is cloned through a JSON round trip, given a new id and name, and
            // linked to the first user, so that user has two projects.
            var storeFile = HostSetup.WriteStore(dir, 1, store =>
            {
                var second = JsonConvert.DeserializeObject<StoreProject>(JsonConvert.SerializeObject(store.Projects[0]));
                second.ProjectId = Guid.NewGuid();
                second.Name = "Second Home";
                store.Projects.Add(second);
                store.Users[0].Projects.Add(second.ProjectId);
            });
            await using var unity = await UnityStandIn.StartAsync(storeFile);
            using var host = new HostProcess(dir, HostSetup.Settings(unity));

            // The host must exit on its own with code 1, log the reason, and also post it to the
            // Unity server as a log entry.
            Assert.Equal(1, await host.WaitForExitAsync(Wait));
            Assert.Contains("IPS user has 2 projects associated with it", host.Output);
            Assert.Contains(unity.Records, r => r.Path == "/clients/self/logentries"
                && r.BodyAs<CreateLogEntryRequest>().Message.StartsWith("IPS user has 2 projects associated with it"));
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// The host started in this process through Program.StartAsync, against the stand-ins, once
    /// for the tests that need its engine.
    /// </summary>
    public class InProcessHostFixture : IAsyncLifetime
    {
        public SmuxStandIn Smux { get; private set; }
        public UnityStandIn Unity { get; private set; }
        public SmuxStandIn Controller { get; private set; }
        public ClimaxStandIn Receiver { get; private set; }
        private readonly string _dir = HostSetup.NewDirectory();

        /// <summary>
        /// The smux and controller servers start first because their ports go into the store file
        /// and the settings; the Unity server needs the finished store. StartAsync must return
        /// true, or no test in the collection gets a host.
        /// </summary>
        public async Task InitializeAsync()
        {
            Smux = new SmuxStandIn(HostSetup.TokenId);
            Smux.Start();
            Controller = new SmuxStandIn(HostSetup.TokenId);
            Controller.Start();
            Receiver = new ClimaxStandIn { Address = IPAddress.Parse(ClimaxSetup.ReceiverAddress), Mac = ClimaxSetup.ReceiverMac };
            await Receiver.StartAsync();
            Unity = await UnityStandIn.StartAsync(HostSetup.WriteStore(_dir, Smux.Port, ClimaxSetup.AddController));
            var settings = HostSetup.Settings(Unity);
            settings["CONTROLLER_PORT"] = Controller.Port.ToString();
            Assert.True(await Program.StartAsync(settings));
        }

        public async Task DisposeAsync()
        {
            // The host's traffic server client is shut down first, then the Unity server, the
            // temporary folder and the remaining servers.
            await Program.TrafficServerClient.Shutdown();
            await Unity.DisposeAsync();
            Directory.Delete(_dir, true);
            await Receiver.DisposeAsync();
            Controller.Dispose();
            Smux.Dispose();
        }
    }

    /// <summary>
    /// Binds InProcessHostFixture to the "Host" collection, so one fixture instance serves the
    /// whole collection.
    /// </summary>
    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<InProcessHostFixture>
    {
    }

    [Collection("Host")]
    public class HostEngineTests
    {
        private readonly InProcessHostFixture _host;

        public HostEngineTests(InProcessHostFixture host)
        {
            _host = host;
        }

        /// <summary>
        /// A signal into the engine as the receivers' handler gives it, in an operation of its own.
        /// </summary>
        internal static async Task Signal(string beacon, int signal)
        {
            // Each update runs inside its own operation id, which ends when the scope is disposed.
            using (new DisposableOperationId())
            {
                await Program.Ips.OnDeviceSignalUpdate(
                    new IndoorPositioning.IndoorPositioning.DeviceSignalUpdate { Id = HostSetup.Tracker, ParentId = beacon, Signal = signal });
            }
        }

        /// <summary>
        /// Matches a device_state_changed record whose DeviceId is the tracker's Unity id and whose
        /// Placement.ZoneId is the zone; a record without a Placement object gives null and is
        /// skipped. Waits up to 10 seconds.
        /// </summary>
        private Task<SmuxRecord> ZoneReported(Tracker tracker, Guid zoneId) => _host.Smux.WaitForAsync(r =>
        {
            if (r.Verb != "device_state_changed")
                return false;
            var change = JObject.Parse(r.Json);
            return change.Value<string>("DeviceId") == tracker.UnityDeviceId.ToString()
                   && (change["Placement"] as JObject)?.Value<string>("ZoneId") == zoneId.ToString();
        }, TimeSpan.FromSeconds(10));

        [Fact]
        public async Task ReadingsFromTheBeaconsOfAZonePlaceTheTrackerThere_AndTheZoneChangeIsReported()
        {
            // The tracker belongs to the shared host, so its zone and readings carry over between
            // tests in the collection.
            var tracker = Program.Ips.Trackers[HostSetup.Tracker];

            await Signal(HostSetup.BeaconRoom101, -55);
            // The zone is checked right after the awaited update, so placement has finished by the
            // time OnDeviceSignalUpdate completes.
            Assert.Equal(HostSetup.Room101, tracker.Zone.Value?.Id);
            Assert.NotNull(await ZoneReported(tracker, HostSetup.Room101));

            // Once the Room 101 readings are out of the time frame, Room 102's beacon moves it: Room
            // 101 is a sticky residence, left after PRESENCE_TIME / INTERVAL (2) positions elsewhere.
            await Task.Delay(Program.Configuration.Settings.TimeFrame + TimeSpan.FromMilliseconds(200));
            // A single position in Room 102 is not enough to leave the sticky Room 101; the second
            // one moves the tracker.
            await Signal(HostSetup.BeaconRoom102, -55);
            Assert.Equal(HostSetup.Room101, tracker.Zone.Value?.Id);
            await Signal(HostSetup.BeaconRoom102, -56);
            Assert.Equal(HostSetup.Room102, tracker.Zone.Value?.Id);
            Assert.NotNull(await ZoneReported(tracker, HostSetup.Room102));

            // LINEAR_FILTER_FACTOR (0.9 by default) smooths the signal per beacon: 0.9 × -50 + 0.1 × -80 (a
            // reading heard first is taken as it is); a factor near 0 follows the new signal.
            var settings = Program.Configuration.Settings;
            var factor = settings.LinearFilterFactor;
            // Single throws unless exactly one reading for Room 101's beacon is held for the
            // tracker.
            double Signal101() => Program.Ips.Readings.GetReadingsPerBeacon(tracker).Single(r => r.Beacon.Id == HostSetup.BeaconRoom101).SignalStrength;
            try
            {
                await Signal(HostSetup.BeaconRoom101, -50);
                await Signal(HostSetup.BeaconRoom101, -80);
                Assert.Equal(-53, Signal101());
                // With the factor near 0, the stored -53 barely counts and the new -50 is what
                // remains.
                settings.LinearFilterFactor = 0.001;
                await Signal(HostSetup.BeaconRoom101, -50);
                Assert.Equal(-50, Signal101());
            }
            finally
            {
                // The settings object is the shared host's, so the factor is restored even when an
                // assertion fails.
                settings.LinearFilterFactor = factor;
            }
        }

        [Fact]
        public void ZoneTransitionFilter_StartsTheCountAgainWhenTheStickyRoomIsSeen_AndKeepsTheZoneOutsideEveryZone()
        {
            // A new Tracker not in Program.Ips.Trackers leaves the shared tracker's state
            // untouched.
            var room101 = Program.Ips.AllZones[HostSetup.Room101];
            var room102 = Program.Ips.AllZones[HostSetup.Room102];
            var tracker = new Tracker(new DeviceEntry { DeviceId = Guid.NewGuid(), Serial = "FILTERTEST", Name = "Filter test" });
            tracker.Zone.Value = room101;

            // Runs the host's transition filter on a position for the zone, then writes the
            // filtered zone back to the tracker, as a placement would.
            ProbableZonePosition Filter(Zone zone)
            {
                var position = new ProbableZonePosition(1, 1, null, zone);
                Program.Ips.ZoneTransitionFilter(position, tracker, new Events.CalculationUpdate(tracker.UnityDeviceId));
                tracker.Zone.Value = position.Zone;
                return position;
            }

            // The first Room 102 position keeps Room 101; Room 101 in between resets the count, so
            // the next Room 102 position is again only the first.
            Filter(room102);
            Filter(room101);
            // The count starts again after the room was seen in between.
            Assert.Same(room101, Filter(room102).Zone);
            // Outside every zone the tracker stays where it was.
            Assert.Same(room101, Filter(null).Zone);
        }

        [Fact]
        public void Multilateration_PlacesTheTrackerOnTheSideOfTheStrongerBeacon()
        {
            // Both readings share one timestamp, so neither counts as older.
            var tracker = new Tracker(new DeviceEntry { DeviceId = Guid.NewGuid(), Serial = "MULTITEST", Name = "Multilateration test" });
            var now = DateTime.UtcNow;
            var readings = new ReadingList(new[]
            {
                new Reading(Program.Ips.AllBeacons[HostSetup.BeaconRoom101], -70, now),
                new Reading(Program.Ips.AllBeacons[HostSetup.BeaconRoom102], -62, now),
            });

            // The cast reaches TryGetPositionUsingProbabilityDistribution on the concrete engine.
            var position = ((IndoorPositioning.IndoorPositioning)Program.Ips).TryGetPositionUsingProbabilityDistribution(tracker, readings, null);

            // Room 101's beacon is at x = 2, Room 102's at x = 6 (both 1 m above the zones' middle
            // height): -62 dBm is 1.4 m from Room 102's beacon, about 1 m across the floor, and
            // -70 dBm 3.5 m from Room 101's, about 3.4 m across, so x is about 5 to 5.4.
            Assert.InRange(position.X.Value, 5, 5.8);
            // An x near 5 lies in Room 102.
            Assert.Equal(HostSetup.Room102, position.Zone?.Id);
        }

        [Fact]
        public void WithTheHeatFolderPresentTheTrackerIsPlacedAndAHeatMapWritten()
        {
            // A single strong reading from Room 101's beacon is expected to place the tracker in
            // Room 101.
            var tracker = new Tracker(new DeviceEntry { DeviceId = Guid.NewGuid(), Serial = "HEATTEST", Name = "Heat map test" });
            var readings = new ReadingList(new[] { new Reading(Program.Ips.AllBeacons[HostSetup.BeaconRoom101], -55, DateTime.UtcNow) });
            // The relative path resolves against the test process's current directory, which is
            // also where the engine looks for the folder.
            Directory.CreateDirectory("Data/Heat");
            try
            {
                // An engine looks for the folder at its first position, so a new one sees it.
                var position = new IndoorPositioning.IndoorPositioning().TryGetPositionUsingProbabilityDistribution(tracker, readings, null);

                Assert.Equal(HostSetup.Room101, position?.Zone?.Id);
                // Exactly one PNG must have been written for the one position.
                Assert.Single(Directory.GetFiles("Data/Heat", "*.png"));
            }
            finally
            {
                // The folder is removed even when an assertion fails, so the shared engine does
                // not write heat maps in later tests.
                Directory.Delete("Data/Heat", true);
            }
        }
    }
}
