using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Stubs;
using Veltelio.SmuxClient.Contracts;
using Veltelio.SmuxClient.Implementation;
using Veltelio.SmuxClient.Implementation.Extensions;
using Veltelio.Utils.CommonStd.OperationContext;
using Xunit;

namespace Veltelio.Tests
{
    // The telemetry test sets the process-wide queue client (TrafficServerMessageExtensions), which the started host's
    // telemetry goes through: these run on their own, after the host's tests.
    [CollectionDefinition("Queue client", DisableParallelization = true)]
    public class QueueClientCollection
    {
    }

    [Collection("Queue client")]
    public class SmuxTests
    {
        /// <summary>
        /// Upper bound for every wait in this class. WaitAsync throws TimeoutException once it
        /// passes, so a message that never arrives fails the test instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);

        /// <summary>
        /// A static constructor runs once, before the first test touches the class, so the
        /// operation context provider is in place before any OperationContextScope below is
        /// created.
        /// </summary>
        static SmuxTests()
        {
            OperationContext.Init(new AsyncLocalOperationContextProvider("tests"));
        }

        private static ConnectRequest Request(SmuxStandIn standIn, string token = "token-1", string secret = null,
            TaskCompletionSource<(DisconnectType, DisconnectReason)> disconnected = null) => new ConnectRequest
        {
            Host = "127.0.0.1",
            Port = standIn.Port,
            Token = token,
            Secret = secret,
            Type = AuthType.Ips,
            ProjectId = Guid.NewGuid(),
            OnDisconnected = (type, reason) =>
            {
                disconnected?.TrySetResult((type, reason));
                return Task.CompletedTask;
            },
        };

        [Fact]
        public async Task Client_receives_by_pattern_sends_and_sees_the_server_close()
        {
            using var standIn = new SmuxStandIn("token-1");
            standIn.Start();
            var client = new SmuxMessageClient(new SmuxTransportClient());
            var received = new TaskCompletionSource<SmuxMessage>();
            var wrongListener = false;
            // This listener must not fire for zone_event_sync. Its flag stays false only if
            // dispatch picks listeners by their regex.
            await client.AddMessageListener(new Regex("^zone_event_request "), m => Task.FromResult(wrongListener = true));
            await client.AddMessageListener(new Regex("^zone_event_sync"), m => Task.FromResult(received.TrySetResult(m)));
            var disconnected = new TaskCompletionSource<(DisconnectType, DisconnectReason)>();

            await client.Connect(Request(standIn, disconnected: disconnected));
            Assert.True(client.IsConnected);

            Assert.Equal(1, standIn.Send("zone_event_sync", "op-from-server"));
            Assert.Equal("op-from-server", (await received.Task.WaitAsync(Timeout)).OperationId);
            Assert.False(wrongListener);

            Assert.True(await client.SendMessage(new SmuxMessage {OperationId = "op-from-client", Message = "ack_request 7"}));
            // Records are picked by Verb, which here is the message's first word ("ack_request"
            // for "ack_request 7"). The record's full Message and OperationId must match what the
            // client sent.
            var record = await standIn.WaitForAsync(r => r.Verb == "ack_request", Timeout);
            Assert.Equal("ack_request 7", record?.Message);
            Assert.Equal("op-from-client", record.OperationId);

            standIn.Stop();
            Assert.Equal((DisconnectType.Transient, DisconnectReason.RemoteClientDisconnected), await disconnected.Task.WaitAsync(Timeout));
            Assert.False(client.IsConnected);
            Assert.Null(await client.GetCurrentConnection());
            await client.Shutdown();
        }

        [Fact]
        public async Task A_refused_token_is_a_permanent_disconnect()
        {
            using var standIn = new SmuxStandIn("token-1");
            standIn.Start();
            var client = new SmuxMessageClient(new SmuxTransportClient());
            var disconnected = new TaskCompletionSource<(DisconnectType, DisconnectReason)>();

            // Connect is awaited without expecting an exception. The refused token shows up only
            // through the callback, as a permanent TokenInvalid. After that, SendMessage returns
            // false rather than throwing.
            await client.Connect(Request(standIn, "wrong", disconnected: disconnected));

            Assert.Equal((DisconnectType.Permanent, DisconnectReason.TokenInvalid), await disconnected.Task.WaitAsync(Timeout));
            Assert.False(client.IsConnected);
            Assert.False(await client.SendMessage(new SmuxMessage {Message = "ack_request 1"}));
            await client.Shutdown();
        }

        [Fact]
        public async Task Frame_bytes_inside_a_message_are_escaped()
        {
            using var standIn = new SmuxStandIn();
            standIn.Start();
            var client = new SmuxMessageClient(new SmuxTransportClient());
            await client.Connect(Request(standIn));

            var text = "ipsstream a\nb\r\u0001\u001b\u0007c ø";
            Assert.True(await client.SendMessage(new SmuxMessage {OperationId = "op", Message = text}));
            Assert.True(await client.SendMessage(new SmuxMessage {OperationId = "op", Message = "ack_request 2"}));

            // The ack_request is sent second, so waiting for it also covers the first message. The
            // two records sharing the "op" id are then compared in order.
            await standIn.WaitForAsync(r => r.Verb == "ack_request", Timeout);
            Assert.Equal(new[] {text, "ack_request 2"}, standIn.Records.Where(r => r.OperationId == "op").Select(r => r.Message));
            await client.Shutdown();
        }

        [Fact]
        public async Task A_request_with_a_secret_runs_over_tls()
        {
            using var standIn = new SmuxStandIn("token-1", "secret-1");
            standIn.Start();
            // Uses the transport directly, beneath the message client. Connect reports its result
            // in request.Response, not by throwing.
            var transport = new SmuxTransportClient();
            var request = new ConnectTransportRequest
            {
                Host = "127.0.0.1", Port = standIn.Port, Token = "token-1", Secret = "secret-1", Type = AuthType.Ips,
                ValidateServerCertificate = () => false, // the stand-in's certificate is signed by the project's own CA
            };

            await transport.Connect(request);
            // The error message is only shown when the connect failed.
            Assert.True(request.Response.Success, request.Response.ErrorMessage);
            Assert.True(await transport.SendMessage(new SmuxMessage {OperationId = "op", Message = "ack_request 3"}));

            Assert.NotNull(await standIn.WaitForAsync(r => r.Verb == "ack_request", Timeout));
            // The first record is the connect line, which must name TLS because a secret was
            // given.
            Assert.StartsWith("connect tls ", standIn.Records.First().Message);
            await transport.Shutdown();
        }

        [Fact]
        public async Task Telemetry_queued_while_disconnected_arrives_after_connect_and_state_changes_send_only_changes()
        {
            using var standIn = new SmuxStandIn();
            standIn.Start();
            var client = new SmuxMessageClient(new SmuxTransportClient());
            // Points the process-wide queue client at this test's client. That is why the class
            // runs in the non-parallel collection.
            TrafficServerMessageExtensions.ConfigureQueueClient(() => Task.FromResult<ISmuxMessageClient>(client));

            using (new OperationContextScope())
            {
                await client.WriteTelemetry(new TelemetryInfo("QueuedWhileDown"));
            }

            await client.Connect(Request(standIn));
            // The queue is the process's own: the in-process host tests may put their telemetry in it too.
            Assert.NotNull(await standIn.WaitForAsync(r => r.Verb == "telemetry" && (string) JObject.Parse(r.Json)["Title"] == "QueuedWhileDown", Timeout));

            // Three reports for one device: the second changes only the battery, and the third
            // changes only the signal strength. The first report carries every field, and each
            // later one only the field that differs from the state before it.
            var device = Guid.NewGuid();
            using (new OperationContextScope())
            {
                await client.WriteDeviceStateChangesAsync(device, DateTime.UtcNow, batteryLevel: 80, signalStrength: -60, firmwareVersion: "1.2");
                await client.WriteDeviceStateChangesAsync(device, DateTime.UtcNow, batteryLevel: 70, signalStrength: -60, firmwareVersion: "1.2");
                // Compared with the last known state (battery 70), not with the first report.
                await client.WriteDeviceStateChangesAsync(device, DateTime.UtcNow, batteryLevel: 70, signalStrength: -50, firmwareVersion: "1.2");
            }

            // Waits for the third report, the only one with -50, before reading every
            // device_state_changed record in arrival order.
            await standIn.WaitForAsync(r => r.Verb == "device_state_changed" && r.Json.Contains("-50"), Timeout);
            var states = standIn.Records.Where(r => r.Verb == "device_state_changed").Select(r => JObject.Parse(r.Json)).ToList();
            Assert.Equal(new int?[] {80, 70, null}, states.Select(s => (int?) s["BatteryLevel"]));
            Assert.Equal(new int?[] {-60, null, -50}, states.Select(s => (int?) s["SignalStrength"]));
            Assert.Equal(new[] {"1.2", null, null}, states.Select(s => (string) s["FirmwareVersion"]));
            await client.Shutdown();
        }
    }
}
