using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Client;
using Belretor.RENTEVAN.API.Client.Devices;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Authentication;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.Transport.Common.Framing;
using Stubs.Backend;
using Xunit;

namespace Veltelio.Tests
{
    /// <summary>
    /// BackendConnection.Create against the stand-in backend on a free loopback port.
    /// </summary>
    public class BackendConnectionTests : IDisposable
    {
        /// <summary>
        /// Upper bound on every await in these tests, so a hung connection fails the test instead
        /// of blocking the run.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);
        /// <summary>
        /// The store's key and server version are what Create's default key and the first test's
        /// version assertion compare against.
        /// </summary>
        private readonly BackendServer _server = new BackendServer(new BackendStore { Key = "test-key", ServerVersion = "stand-in 2.1" });
        /// <summary>
        /// Every connection Create hands out is kept here so that Dispose can release it.
        /// </summary>
        private readonly List<IBackendConnection> _connections = new List<IBackendConnection>();

        public BackendConnectionTests()
        {
            // Port 0 lets the operating system choose a free port, which Create then reads back
            // through _server.Port.
            _server.Start(0);
        }

        public void Dispose()
        {
            // Connections are disposed before the server, so none of them is still talking to a
            // server that has already stopped.
            foreach (var connection in _connections)
                connection.Dispose();
            _server.Dispose();
        }

        private IBackendConnection Create(string key = "test-key", ConnectionSettings settings = null)
        {
            // Unless a test passes its own settings, a connection is limited to a single connect
            // attempt.
            var connection = BackendConnection.Create(new IPEndPoint(IPAddress.Loopback, _server.Port), new StringToken(key),
                settings ?? ConnectionSettings.CreateBuilder().LimitConnectAttemptsTo(1).Build());
            _connections.Add(connection);
            return connection;
        }

        [Fact]
        public async Task Connect_with_the_key_is_accepted_and_Close_ends_the_connection()
        {
            var connection = Create();
            var closed = new TaskCompletionSource<CloseResult>();
            // TrySetResult keeps only the first Closed event, so any later raise cannot throw or
            // overwrite the result.
            connection.Closed += (s, e) => closed.TrySetResult(e.CloseResult);

            var result = await connection.Connect().WaitAsync(Wait);

            Assert.Equal("stand-in 2.1", result.ServerVersion);
            Assert.True(connection.IsConnected);

            var closeResult = await connection.Close().WaitAsync(Wait);
            Assert.Equal(CloseReason.ClosedByClient, closeResult.Reason);
            Assert.Equal(CloseReason.ClosedByClient, (await closed.Task.WaitAsync(Wait)).Reason);
            Assert.False(connection.IsConnected);
            // Once the connection is closed, a request must fail with some APIException rather
            // than hang.
            await Assert.ThrowsAnyAsync<APIException>(() => connection.GetDevice(new DeviceId(1)).WaitAsync(Wait));
        }

        [Fact]
        public async Task Connect_with_a_wrong_key_is_refused()
        {
            var connection = Create("wrong-key");
            var closed = new TaskCompletionSource<CloseResult>();
            connection.Closed += (s, e) => closed.TrySetResult(e.CloseResult);

            // A wrong key makes Connect throw ConnectionFailedException, whose message names
            // AuthenticationFailed, and Closed then reports ConnectError.
            var error = await Assert.ThrowsAsync<ConnectionFailedException>(() => connection.Connect().WaitAsync(Wait));

            Assert.Contains("AuthenticationFailed", error.Message);
            Assert.Equal(CloseReason.ConnectError, (await closed.Task.WaitAsync(Wait)).Reason);
            Assert.False(connection.IsConnected);
        }

        [Fact]
        public async Task A_request_times_out_when_the_backend_is_silent()
        {
            // Requests time out after 2 s and are checked every 1 s. The heartbeat interval is
            // zero, and the test expects the connection to stay up after the timeout.
            var connection = Create(settings: ConnectionSettings.CreateBuilder()
                .SetRequestTimeoutTo(TimeSpan.FromSeconds(2))
                .SetRequestTimeoutCheckIntervalTo(TimeSpan.FromSeconds(1))
                .FailOnNoServerResponse(true)
                .SetHeartbeatInterval(TimeSpan.Zero)
                .Build());
            await connection.Connect().WaitAsync(Wait);

            _server.Silent = true;

            await Assert.ThrowsAsync<RequestTimeoutException>(() => connection.GetDevice(new DeviceId(1)).WaitAsync(Wait));
            Assert.True(connection.IsConnected);
        }

        [Fact]
        public async Task Heartbeats_unanswered_disconnect_the_connection()
        {
            var connection = Create();
            var disconnected = new TaskCompletionSource<CloseResult>();
            connection.Disconnected += (s, e) => disconnected.TrySetResult(e.CloseResult);
            await connection.Connect().WaitAsync(Wait);

            // Answered heartbeats keep the connection up past the 750 ms interval and 1.5 s timeout.
            await Task.Delay(TimeSpan.FromSeconds(3));
            Assert.True(connection.IsConnected);
            Assert.False(disconnected.Task.IsCompleted);

            // Heartbeats now go unanswered, which must raise Disconnected with reason
            // ConnectionTimeout.
            _server.Silent = true;

            Assert.Equal(CloseReason.ConnectionTimeout, (await disconnected.Task.WaitAsync(Wait)).Reason);
        }

        [Fact]
        public async Task The_connection_reconnects_after_the_backend_drops_it()
        {
            var connection = Create();
            var connected = 0;
            var reconnected = new TaskCompletionSource<bool>();
            var disconnected = new TaskCompletionSource<CloseResult>();
            connection.Connected += (s, e) =>
            {
                // The first Connected comes from Connect and the second from the automatic
                // reconnect, so a count of 2 completes the task. Interlocked guards against events
                // raised on other threads.
                if (Interlocked.Increment(ref connected) == 2)
                    reconnected.TrySetResult(true);
            };
            connection.Disconnected += (s, e) => disconnected.TrySetResult(e.CloseResult);
            await connection.Connect().WaitAsync(Wait);

            // The server drops the client, so Disconnected reports ConnectionError and the client
            // then reconnects without being told to.
            _server.DropConnections();

            Assert.Equal(CloseReason.ConnectionError, (await disconnected.Task.WaitAsync(Wait)).Reason);
            await reconnected.Task.WaitAsync(Wait);
            Assert.True(connection.IsConnected);
            // Only the reconnected session should remain, which shows the dropped session was not
            // kept alongside it.
            Assert.Equal(1, _server.ConnectedSessions);
        }

        [Fact]
        public void LengthPrefixFramer_reassembles_split_and_joined_frames_and_enforces_the_maximum()
        {
            var received = new List<byte[]>();
            // Maximum frame size 8; the callback copies each delivered message into its own array.
            var framer = new LengthPrefixFramer(8, message => received.Add(message.ToArray()));
            var first = framer.Frame(new ArraySegment<byte>(new byte[] { 1, 2, 3 })).ToArray();
            var second = framer.Frame(new ArraySegment<byte>(new byte[] { 4, 5, 6, 7, 8 })).ToArray();
            // Payloads of 3, 5 and 3 bytes, framed and joined into one stream.
            var stream = first.Concat(second).Concat(first).ToArray();

            // The first read ends inside the second frame's length prefix; the next read holds the
            // rest of that frame and all of a third.
            framer.Unframe(new ArraySegment<byte>(stream, 0, first.Length + 2));
            // Only the first frame is complete after the first read; the partial prefix must be
            // buffered, not delivered.
            Assert.Single(received);
            framer.Unframe(new ArraySegment<byte>(stream, first.Length + 2, stream.Length - first.Length - 2));

            Assert.Equal(new[] { new byte[] { 1, 2, 3 }, new byte[] { 4, 5, 6, 7, 8 }, new byte[] { 1, 2, 3 } }, received);
            // Both directions must reject a size over the maximum of 8: here an incoming prefix
            // that exceeds it, and below a 9-byte payload.
            Assert.ThrowsAny<Exception>(() => framer.Unframe(new ArraySegment<byte>(new byte[] { 9, 0, 0, 0 })));
            Assert.ThrowsAny<Exception>(() => framer.Frame(new ArraySegment<byte>(new byte[9])));
        }
    }
}
