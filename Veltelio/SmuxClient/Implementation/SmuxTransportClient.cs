/*
 * Keeps one Smux session to a server alive over TCP, optionally under TLS. Connect closes any
 * earlier session, starts a new run with its own cancellation token and calls ConnectOnce once.
 * ConnectOnce opens the socket, sends the connect frame and waits for the server's answer, which
 * OnFrame writes into the attempt's shared Link. WatchLink watches each published link; when it is
 * lost, it reports the disconnect and, for transient causes, hands over to ReconnectLoop's
 * backoff. _lock guards _request, _run and _link, and CloseAsync clears _link before closing so
 * the old link's watcher stays silent.
 */
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Veltelio.SmuxClient.Contracts;
using Veltelio.Utils.CommonStd.OperationContext;
using Veltelio.Utils.CommonStd.Tasks;
using Veltelio.Utils.Crypto;
using Veltelio.Utils.Crypto.Layers;
using Logger = Veltelio.Utils.CommonStd.Logging.Logger;

namespace Veltelio.SmuxClient.Implementation
{
    /// <summary>
    /// The Smux transport over TCP (SmuxFrame framing). The first frame is "connect" with the
    /// request's Type, Token, Secret and ProjectId (base64 of JSON); the server answers "connected" or
    /// "disconnect &lt;DisconnectReason&gt;" and closes. A request with a Secret runs over TLS.
    /// A lost link is reported Transient and retried until Shutdown; a refused token is Permanent.
    /// </summary>
    public class SmuxTransportClient : ISmuxTransportClient
    {
        public const string ConnectVerb = "connect";
        public const string ConnectedVerb = "connected";
        public const string DisconnectVerb = "disconnect";

        /// <summary>
        /// Bounds the TCP connect and, separately, the wait for the server's answer to the connect
        /// frame.
        /// </summary>
        private static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// ReconnectLoop waits ReconnectDelay before its first attempt and doubles the wait after
        /// each transient failure, capped at ReconnectDelayMax: 1, 2, 4, 8, 16, then 30 seconds for
        /// every later try.
        /// </summary>
        private static readonly TimeSpan ReconnectDelay = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan ReconnectDelayMax = TimeSpan.FromSeconds(30);

        private readonly object _lock = new object();
        private ConnectTransportRequest _request;
        private CancellationTokenSource _run;
        private Link _link;

        /// <summary>
        /// Per-attempt state shared by ConnectOnce, the OnFrame closure and WatchLink. Answer
        /// completes with null on "connected" or with the server's reason on "disconnect", and the
        /// first of these wins. ServerReason keeps the latest reason even after Answer is set, and
        /// Up opens delivery of ordinary messages.
        /// </summary>
        private class Link
        {
            public SmuxTcpContext Context;
            public TlsCryptClient Tls;
            public readonly TaskCompletionSource<DisconnectReason?> Answer =
                new TaskCompletionSource<DisconnectReason?>(TaskCreationOptions.RunContinuationsAsynchronously);
            public DisconnectReason? ServerReason;
            public bool Up;
        }

        public async Task Connect(ConnectTransportRequest request)
        {
            // Cancels the previous run, so its reconnect loop and any pending attempt stop, and
            // closes its link without reporting a disconnect.
            await CloseAsync(false);
            var run = new CancellationTokenSource();
            lock (_lock)
            {
                _request = request;
                _run = run;
            }

            var (connected, type, error) = await ConnectOnce(request, run.Token);
            request.Response.Success = connected;
            request.Response.ErrorMessage = error;
            // Only a transient failure is retried in the background. A refusal classed Permanent
            // or Graceful, or a cancelled attempt (returned as Graceful), leaves the client idle.
            if (!connected && type == DisconnectType.Transient)
            {
                _ = Task.Run(() => ReconnectLoop(request, run.Token));
            }
        }

        private async Task<(bool connected, DisconnectType type, string error)> ConnectOnce(ConnectTransportRequest request, CancellationToken cancel)
        {
            // Each attempt runs in its own OperationContextScope, and that scope's OperationId is
            // the one the connect frame carries.
            using var scope = new OperationContextScope();
            var link = new Link();
            var tcp = new TcpClient();
            try
            {
                // The linked source ends the TCP connect after ConnectTimeout or when the run is
                // cancelled, whichever comes first. Either case surfaces as an exception handled
                // by the catch below.
                using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancel))
                {
                    timeout.CancelAfter(ConnectTimeout);
                    await tcp.ConnectAsync(request.Host, request.Port, timeout.Token);
                }

                Native.SetAggressiveKeepAlive(tcp.Client);
                // The frame callback closes over this attempt's link, so frames from one socket
                // only ever touch that attempt's state.
                link.Context = new SmuxTcpContext(tcp, frame => OnFrame(link, request, frame));

                if (!string.IsNullOrEmpty(request.Secret))
                {
                    // With certificate errors, the server is accepted only when
                    // ValidateServerCertificate is set and returns false. If the delegate is null,
                    // the comparison is false and the callback rejects the certificate.
                    link.Tls = new TlsCryptClient(request.Host, (sender, certificate, chain, errors) =>
                        errors == SslPolicyErrors.None || request.ValidateServerCertificate?.Invoke() == false);
                    link.Context.AddEncryptionLayer(link.Tls);
                }

                // The read loop is obtained before the handshake and the connect frame, so it is
                // already running when their replies arrive.
                var reading = link.Context.AsyncReadAwaitable();
                if (link.Tls != null && !await link.Tls.Init())
                {
                    throw new Exception("TLS handshake with " + request.Host + ":" + request.Port + " failed");
                }

                // The connect frame is "connect " plus the base64 of UTF-8 JSON holding the
                // request's Type, Token, Secret and ProjectId properties.
                link.Context.Send(new SmuxMessage
                {
                    OperationId = OperationContext.OperationId,
                    Message = ConnectVerb + " " + Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                    {
                        request.Type,
                        request.Token,
                        request.Secret,
                        request.ProjectId,
                    })))
                });

                var answer = link.Answer.Task;
                // The answer is set before the read loop can end, so a refusal followed by the close is seen.
                await Task.WhenAny(answer, reading, Task.Delay(ConnectTimeout, cancel));
                // Getting no answer within ConnectTimeout, a read loop that ended first, or a
                // cancelled run all end here. The catch turns this into Transient, or into
                // Graceful when the run was cancelled.
                if (!answer.IsCompleted)
                {
                    throw new Exception("No answer to connect from " + request.Host + ":" + request.Port);
                }

                // A non-null answer is a refusal. Its reason is classed by TypeOf (for example,
                // TokenInvalid becomes Permanent) and reported before the attempt returns.
                if (answer.Result != null)
                {
                    Stop(link, tcp);
                    var type = TypeOf(answer.Result.Value);
                    Logger.Warning($"Smux server {request.Host}:{request.Port} refused the connect: {answer.Result}");
                    await RaiseDisconnected(request, type, answer.Result.Value);
                    return (false, type, answer.Result.ToString());
                }

                // The token is checked under the same lock CloseAsync cancels under. So either
                // CloseAsync sees this link and closes it, or this attempt sees the cancel and the
                // catch stops the link.
                lock (_lock)
                {
                    if (cancel.IsCancellationRequested) throw new OperationCanceledException();
                    _link = link;
                }

                Logger.Info($"Smux connected to {request.Host}:{request.Port}{(link.Tls != null ? " (TLS)" : "")}");
                _ = Task.Run(() => WatchLink(link, request, reading, cancel));
                if (request.OnConnected != null)
                {
                    AsyncHelper.RunBackgroundTaskPreserveScope(() => request.OnConnected());
                }

                OnConnected?.Invoke();
                // When connected is true, both callers ignore the returned type.
                return (true, DisconnectType.Transient, null);
            }
            catch (Exception e)
            {
                Stop(link, tcp);
                if (!cancel.IsCancellationRequested)
                {
                    Logger.Warning($"Smux connect to {request.Host}:{request.Port} failed: {e.Message}");
                }

                return (false, cancel.IsCancellationRequested ? DisconnectType.Graceful : DisconnectType.Transient, e.Message);
            }
        }

        private async Task OnFrame(Link link, ConnectTransportRequest request, SmuxFrame frame)
        {
            var text = frame.Message.Message;
            // Only the first "connected" before Up counts. A later one falls through and, since Up
            // is then set, reaches the message handlers like any other text.
            if (!link.Up && text == ConnectedVerb)
            {
                // Up before the next frame is read, so what the server sends right after is delivered.
                link.Up = true;
                link.Answer.TrySetResult(null);
                return;
            }

            if (text.StartsWith(DisconnectVerb + " ", StringComparison.Ordinal) || text == DisconnectVerb)
            {
                // The text after the verb is parsed as a DisconnectReason name. A bare
                // "disconnect" or an unknown name such as "disconnect Foo" becomes Other, which
                // TypeOf classes as Transient.
                var reason = Enum.TryParse<DisconnectReason>(text.Substring(DisconnectVerb.Length).Trim(), out var r) ? r : DisconnectReason.Other;
                link.ServerReason = reason;
                // TrySetResult keeps the first answer. A disconnect after "connected" leaves
                // Answer at null but still sets ServerReason for WatchLink.
                link.Answer.TrySetResult(reason);
                return;
            }

            // Any other frame that arrives before "connected" is dropped.
            if (!link.Up) return;

            using (new OperationContextScope(frame.Message.OperationId))
            {
                // Handler exceptions are logged and never rethrown to the frame loop.
                try
                {
                    if (request.OnMessage != null)
                    {
                        await request.OnMessage(frame.Message);
                    }

                    if (request.MessageReceived != null && !await request.MessageReceived(frame.Message))
                    {
                        Logger.Debug("Smux message not handled: " + text);
                    }
                }
                catch (Exception e)
                {
                    Logger.Error($"Smux message handler failed: {text} Error: {e.Message}");
                }
            }
        }

        private async Task WatchLink(Link link, ConnectTransportRequest request, Task reading, CancellationToken cancel)
        {
            // Resumes once the read loop for this link ends.
            await reading;
            lock (_lock)
            {
                // If CloseAsync or a newer attempt has already replaced _link, this link's loss
                // was expected, and nothing is reported or retried.
                if (_link != link) return;
                _link = null;
            }

            Stop(link, null);
            var reason = link.ServerReason ?? DisconnectReason.RemoteClientDisconnected;
            // A close with no server reason counts as Transient RemoteClientDisconnected. A reason
            // given by the server is classed by TypeOf; for example, YouToldMeTo is Graceful and
            // is not retried.
            var type = link.ServerReason == null ? DisconnectType.Transient : TypeOf(reason);
            Logger.Warning($"Smux link to {request.Host}:{request.Port} lost: {type} {reason}");
            await RaiseDisconnected(request, type, reason);
            if (type == DisconnectType.Transient && !cancel.IsCancellationRequested)
            {
                await ReconnectLoop(request, cancel);
            }
        }

        private async Task ReconnectLoop(ConnectTransportRequest request, CancellationToken cancel)
        {
            var delay = ReconnectDelay;
            while (!cancel.IsCancellationRequested)
            {
                try
                {
                    await Task.Delay(delay, cancel);
                }
                catch (OperationCanceledException)
                {
                    return;
                }

                // Stops on success, on a refusal that is not Transient, or on cancellation. A
                // successful attempt starts its own WatchLink, which resumes retrying if that link
                // is later lost.
                var (connected, type, _) = await ConnectOnce(request, cancel);
                if (connected || type != DisconnectType.Transient) return;
                // Doubling in ticks and clamping keeps the wait at most ReconnectDelayMax: 16 s
                // doubles to 32 s and is cut to 30 s.
                delay = TimeSpan.FromTicks(Math.Min(delay.Ticks * 2, ReconnectDelayMax.Ticks));
            }
        }

        /// <summary>
        /// Only TokenInvalid stops retries for good, and only YouToldMeTo counts as graceful; every
        /// other reason is retried.
        /// </summary>
        private static DisconnectType TypeOf(DisconnectReason reason)
        {
            switch (reason)
            {
                case DisconnectReason.TokenInvalid:
                    return DisconnectType.Permanent;
                case DisconnectReason.YouToldMeTo:
                    return DisconnectType.Graceful;
                default:
                    return DisconnectType.Transient;
            }
        }

        private static async Task RaiseDisconnected(ConnectTransportRequest request, DisconnectType type, DisconnectReason reason)
        {
            // Handler exceptions are logged, so they cannot break the connect attempt or watcher
            // that raised them.
            if (request.OnDisconnected == null) return;
            try
            {
                using var scope = new OperationContextScope();
                await request.OnDisconnected(type, reason);
            }
            catch (Exception e)
            {
                Logger.Exception(e, "Smux OnDisconnected handler failed");
            }
        }

        private static void Stop(Link link, TcpClient tcp)
        {
            // The TLS stop is not awaited. The context is set only after the TCP connect succeeds;
            // without it, the bare TcpClient is disposed instead.
            if (link.Tls != null) _ = link.Tls.StopAsync();
            if (link.Context != null) link.Context.Stop(true);
            else tcp?.Dispose();
        }

        public async Task<bool> SendMessage(SmuxMessage message)
        {
            await Task.CompletedTask;
            // Reads _link once, without the lock, so the null check and the send use the same
            // link. True only means the message was passed to that link's Send.
            var link = _link;
            if (link == null || !link.Context.IsConnected)
            {
                return false;
            }

            using (new OperationContextScope(message.OperationId))
            {
                link.Context.Send(message);
            }

            return true;
        }

        public async Task<ConnectedResponse> GetCurrentConnection()
        {
            await Task.CompletedTask;
            var request = _request;
            // Returns null until a link is up; after that it reports the latest request's Host,
            // Port and Token.
            if (request == null || !IsConnected) return null;

            return new ConnectedResponse
            {
                Host = request.Host,
                Port = request.Port,
                Token = request.Token,
            };
        }

        public bool IsConnected => _link?.Context.IsConnected == true;

        public Task Shutdown() => CloseAsync(true);

        private async Task CloseAsync(bool report)
        {
            Link link;
            ConnectTransportRequest request;
            lock (_lock)
            {
                _run?.Cancel();
                link = _link;
                _link = null;
                request = _request;
            }

            // With no live link, nothing is logged, and even Shutdown reports no disconnect.
            if (link == null) return;

            // A graceful close: what is queued goes out before the socket closes.
            using (new OperationContextScope())
            {
                link.Context.Dispose();
            }

            Logger.Info($"Smux link to {request.Host}:{request.Port} shut down");
            if (report)
            {
                await RaiseDisconnected(request, DisconnectType.Graceful, DisconnectReason.YouToldMeTo);
            }
        }

        public event ConnectedHandler OnConnected;
    }
}
