/*
 * Keeps one backend connection alive and sends all work passed to RunAsync through a single queue
 * that is run against that connection. Connect starts a background loop that resolves the
 * configured host and connects on port 9988. Once the connection reports connected, the loop
 * stores it in _connection and awaits the onConnected callback; after a drop it reconnects, until
 * Dispose sets _disposed. RunAsync wraps each call in a RunMe, appends it to _taskQueue under a
 * lock and pokes the DoubleAsyncTask. The body of that task, set up in the constructor, takes
 * items from the front one at a time and completes each caller's TaskCompletionSource with a
 * result or a CustomTraceException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Client;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Authentication;
using Belretor.RENTEVAN.API.Common.ConnectionEvents;
using Veltelio.IndoorPositioning.Core;
using Veltelio.SmuxClient.Implementation.Extensions;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.Tasks;
using Veltelio.Utils.CommonStd.Threading;

namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class ClientWrapper : IDisposable
    {
        public delegate void OnConnectedHandler();
        /// <summary>
        /// Awaited by the connect loop once per new connection, with this wrapper as its argument.
        /// _connection is already set at that point, so work the callback queues through RunAsync
        /// can run. If the callback throws, the error is only logged and the connection is kept.
        /// </summary>
        private readonly Func<ClientWrapper, Task> _onConnected;

        /// <summary>
        /// Either the live connection or null. It is read without a lock. DisconnectInternal nulls
        /// it before disposing the old connection, so the drain loop never receives a connection
        /// after it has been cleared.
        /// </summary>
        private IBackendConnection _connection;
        /// <summary>
        /// Volatile so the background connect loop sees the write made by Dispose when it checks
        /// its loop condition.
        /// </summary>
        private volatile bool _disposed;
        public DateTime? Initialized { get; set; }

        /// <summary>
        /// Runs the queue-draining body registered in InitSerializer; every RunAsync pokes it after
        /// adding an item.
        /// </summary>
        private readonly DoubleAsyncTask _runTasks = new DoubleAsyncTask();
        /// <summary>
        /// Pending work in first-in, first-out order. Every access to it is made under a lock on
        /// the list itself.
        /// </summary>
        private readonly List<RunMe> _taskQueue = new List<RunMe>();

        public ClientWrapper(Func<ClientWrapper, Task> onConnected)
        {
            _onConnected = onConnected;

            // The drain body must be registered before any RunAsync call can poke it.
            InitSerializer();
        }

        public void Connect()
        {
            // The loop runs until the wrapper is disposed; once the connection is up, each pass only checks it, then
            // sleeps one second.
            AsyncHelper.RunBackgroundTask(
                async () =>
                {
                    // Created once per Connect call, so it lasts across every pass and the check
                    // below can tell the first attempt from later ones.
                    Toggle isFirstAttempt = new Toggle();
                    do
                    {
                        var cts = new CancellationTokenSource();
                        // Kept local until it reports connected, so the finally block can dispose
                        // an attempt that never became _connection.
                        IBackendConnection connection = null;
                        try
                        {
                            try
                            {
                                if (_connection?.IsConnected == true)
                                {
                                    // In a do-while, continue still runs the finally block first,
                                    // so even a healthy pass waits one second before checking
                                    // _disposed.
                                    continue;
                                }

                                // Clears and disposes any connection that has stopped reporting
                                // connected before a new one is built.
                                Disconnect();

                                if (!Program.BelretorClient.UsingBelretor)
                                {
                                    // If we do not use belretor, check again later
                                    continue;
                                }

                                // If we previously successfully connected, but then we noted that we disconnected, lets wait a bit
                                if (!isFirstAttempt.Set(true))
                                {
                                    Logging.Log($"Waiting 10 seconds before reconnecting to Belretor");
                                    await Task.Delay(TimeSpan.FromSeconds(10)).ConfigureAwait(false);
                                }

                                Logging.Log($"Connecting to Belretor... {Program.Configuration.Settings.BelretorHostname}");
                                // A literal IP address is used as it is. Otherwise DNS is queried
                                // and only the first address is used, so a name that resolves to
                                // two addresses always connects to the first. A DNS failure throws
                                // and is logged by the catch below.
                                if (!IPAddress.TryParse(Program.Configuration.Settings.BelretorHostname, out var ip))
                                {
                                    var hostEntry = Dns.GetHostEntry(Program.Configuration.Settings.BelretorHostname);
                                    if (hostEntry.AddressList.Length == 0)
                                    {
                                        throw new Exception($"Could not resolve BelretorHostname... {Program.Configuration.Settings.BelretorHostname}");
                                    }

                                    ip = hostEntry.AddressList[0];
                                }

                                // The client makes a single connect attempt per pass; retries come
                                // from this loop and its one-second and ten-second waits.
                                var settings = ConnectionSettings.CreateBuilder()
                                    .LimitConnectAttemptsTo(1)
                                    .SetConnectAttemptDelayTo(TimeSpan.FromSeconds(2))
                                    .LimitActiveSubscriptionsTo(512)
                                    .SetRequestTimeoutTo(TimeSpan.FromSeconds(120))
                                    .Build();
                                connection = BackendConnection.Create(
                                    new IPEndPoint(ip, 9988),
                                    new StringToken(Program.Configuration.Settings.BelretorKey),
                                    settings);

                                // A closed event disposes whatever _connection holds at that
                                // moment and sets it to null, so the next pass reconnects.
                                connection.Closed += (_, _) => Disconnect();
                                await connection.Connect(cts.Token);

                                // IsConnected is polled every 10 ms for up to 15 seconds of
                                // ServerTime. If the connection never reports connected, the pass
                                // ends with _connection still null.
                                var now = ServerTime.UtcNow;
                                var timeout = now.AddSeconds(15);
                                while (ServerTime.UtcNow < timeout)
                                {
                                    if (connection.IsConnected)
                                    {
                                        _connection = connection;
                                        await _onConnected(this);
                                        break;
                                    }

                                    await Task.Delay(TimeSpan.FromMilliseconds(10));
                                }
                            }
                            catch (Exception e)
                            {
                                // Any failure here is only logged and the loop goes on, whether it
                                // comes from DNS, from connecting or from the onConnected
                                // callback.
                                Logging.LogError($"Belretor.Transport.dll failed during connect: {e}");
                            }
                        }
                        finally
                        {
                            // Disposes this attempt's connection if it was never published. If
                            // Dispose ran in the meantime, it disposes the current connection
                            // instead. A published connection is the same object as _connection
                            // and stays open.
                            if (_connection == null || _disposed)
                            {
                                DisconnectInternal(connection);
                            }

                            await Task.Delay(TimeSpan.FromSeconds(1));
                        }
                    } while (!_disposed);
                });
        }

        /// <summary>
        /// Does not set _disposed, so a running Connect loop builds a new connection on its next
        /// pass.
        /// </summary>
        public void Disconnect()
        {
            DisconnectInternal();
        }

        /// <summary>
        /// Clears _connection even when a connection is passed in. The field is nulled before the
        /// old connection is disposed.
        /// </summary>
        private void DisconnectInternal(IBackendConnection connection = null)
        {
            connection = connection ?? _connection;
            _connection = null;

            if (connection != null)
            {
                connection.Dispose();
            }
        }        

        /// <summary>
        /// _disposed is set before disconnecting so the connect loop exits at its next condition
        /// check instead of reconnecting.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            Disconnect();
        }

        /// <summary>
        /// Each run of the body pops items until the queue is empty and then returns, so items
        /// added later depend on the Poke in RunAsync to start another run.
        /// </summary>
        private void InitSerializer()
        {
            _runTasks.SetTask(async () =>
            {
                while (true)
                {
                    RunMe runMe;
                    lock (_taskQueue)
                    {
                        if (_taskQueue.Count == 0)
                        {
                            break;
                        }
                        // The item taken is the front of the list, so items run in the order
                        // RunAsync added them.
                        runMe = _taskQueue.First();
                        _taskQueue.RemoveAt(0);
                    }

                    // A snapshot, so the whole item uses one connection even if _connection
                    // changes while it runs.
                    var connection = _connection;

                    // An item that allows waiting polls every 5 seconds. Attempts++ < 6 passes for
                    // the values 0 to 5, giving 6 waits of about 30 seconds in total. During each
                    // wait, every queued item that does not allow waiting is failed at once and
                    // removed.
                    while (connection == null && runMe.WaitForConnection && runMe.Attempts++ < 6)
                    {
                        lock (_taskQueue)
                        {
                            foreach (var failMe in _taskQueue.Where(v => !v.WaitForConnection).ToList())
                            {
                                failMe.Tcs.SetException(new CustomTraceException(
                                    "Belretor client is not connected, and we're not retrying QUEUED command :(",
                                    null,
                                    runMe.CreatorCallStack.ToString()));
                                _taskQueue.Remove(failMe);
                            }
                        }

                        await Task.Delay(TimeSpan.FromSeconds(5));
                        connection = _connection;
                    }

                    // A non-waiting item reaches this point at once when there is no connection; a
                    // waiting item reaches it after its 6 waits. The caller's task faults and the
                    // loop takes the next item.
                    if (connection == null)
                    {
                        runMe.Tcs.SetException(new CustomTraceException(
                            $"Belretor client is not connected, and we're not retrying the '{runMe.Description}' command :(",
                            null,
                            runMe.CreatorCallStack.ToString()));
                        continue;
                    }

                    string traceExceptionTitle = $"ClientWrapper failed: {runMe.Description}";
                    try
                    {
                        var sw = Stopwatch.StartNew();
                        if (Program.Configuration.Settings.DebugBelretor)
                        {
                            Logging.Log($"DebugBelretor: Running action on Belretor => {runMe.Description}", IpsLogLevel.Verbose);
                        }

                        // The result comes back as an object; RunAsync<T> casts it back to T.
                        object result = await runMe.Run(connection);
                        runMe.Tcs.SetResult(result);

                        if (Program.Configuration.Settings.DebugBelretor)
                        {
                            Logging.Log($"DebugBelretor: Action processed in {sw.ElapsedMilliseconds} ms", IpsLogLevel.Verbose);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure inside the work faults only that caller's task, wrapped with
                        // the call stack captured when the item was created. It is then logged and
                        // sent as telemetry before the loop takes the next item.
                        CustomTraceException tex = new CustomTraceException(
                            traceExceptionTitle,
                            ex,
                            runMe.CreatorCallStack.ToString());

                        runMe.Tcs.SetException(tex);
                        Logging.LogError($"Belretor server reported an exception: {ex.Message}");
                        await Program.TrafficServerClient.WriteTelemetry(new TelemetryInfo(traceExceptionTitle)
                        { 
                            SeverityLevel = TraceSeverityLevel.Error,
                            Properties = new Dictionary<string, string>
                            {
                                {"Exception", ex.ToString()},
                                {"Details", $"Belretor server {Program.Configuration.Settings.BelretorHostname} reported an exception"}
                            },
                            TelemetryType = TelemetryType.Trace
                        });
                    }
                }
            } );
        }

        /// <summary>
        /// One queued unit of work. It holds the delegate from whichever public constructor was
        /// used, plus the TaskCompletionSource its caller awaits.
        /// </summary>
        private class RunMe
        {
            /// <summary>
            /// Result returned for delegates that produce no value; the non-generic RunAsync
            /// overloads discard it.
            /// </summary>
            private static readonly object DefaultResult = new object();

            public readonly string Description;
            public readonly bool WaitForConnection;
            /// <summary>
            /// Captured in the constructor on the caller's thread, so errors point to where the
            /// work was requested rather than to the drain loop.
            /// </summary>
            public readonly StackTrace CreatorCallStack;

            private readonly Action<IBackendConnection> _action;
            private readonly Func<IBackendConnection, Task<object>> _funcObj;
            private readonly Func<IBackendConnection, Task> _func;

            /// <summary>
            /// Created without options, so callers' continuations may run inline when the drain
            /// loop completes it.
            /// </summary>
            public readonly TaskCompletionSource<object> Tcs = new TaskCompletionSource<object>();

            /// <summary>
            /// Counts this item's waits for a connection; the drain loop stops waiting after 6.
            /// </summary>
            public int Attempts { get; set; }

            private RunMe(string description)
            {
                Description = description;
                CreatorCallStack = new StackTrace();
            }

            public RunMe(string description, Func<IBackendConnection, Task<object>> func, bool waitForConnection) : this(description)
            {
                _funcObj = func;
                WaitForConnection = waitForConnection;
            }

            public RunMe(string description, Func<IBackendConnection, Task> func, bool waitForConnection) : this(description)
            {
                _func = func;
                WaitForConnection = waitForConnection;
            }

            public RunMe(string description, Action<IBackendConnection> action, bool waitForConnection) : this(description)
            {
                _action = action;
                WaitForConnection = waitForConnection;
            }

            /// <summary>
            /// Checks _func, then _funcObj, then _action. Each public constructor sets exactly one
            /// of them, so the final throw is reached only if that delegate is null.
            /// </summary>
            public async Task<object> Run(IBackendConnection client)
            {
                if (_func != null)
                {
                    await _func(client);
                    return DefaultResult;
                }

                if (_funcObj != null)
                {
                    return await _funcObj(client);
                }

                if (_action != null)
                {
                    _action(client);
                    return DefaultResult;
                }

                throw new Exception("RunMe was spawned without a purpose");
            }
        }

        /// <summary>
        /// The lambda boxes T into an object for the queue, and the return casts it back. With
        /// waitForConnection true, the item can wait about 30 seconds for a connection.
        /// </summary>
        public async Task<T> RunAsync<T>(string description, Func<IBackendConnection, Task<T>> func, bool waitForConnection = true)
        {
            RunMe runMe = new RunMe(description, async (c) => await func(c), waitForConnection);

            lock (_taskQueue)
            {
                _taskQueue.Add(runMe);
            }

            // Called outside the lock; by then the item is already in the list the drain body
            // reads.
            _runTasks.Poke();
            
            return (T)await runMe.Tcs.Task;
        }

        /// <summary>
        /// The stored result is DefaultResult, and this method discards it.
        /// </summary>
        public async Task RunAsync(string description, Func<IBackendConnection, Task> func, bool waitForConnection = true)
        {
            RunMe runMe = new RunMe(description, (c) => func(c), waitForConnection);

            lock (_taskQueue)
            {
                _taskQueue.Add(runMe);
            }

            _runTasks.Poke();

            await runMe.Tcs.Task;
        }

        /// <summary>
        /// The action runs synchronously inside the drain loop, so later items wait until it
        /// returns.
        /// </summary>
        public async Task RunAsync(string description, Action<IBackendConnection> func, bool waitForConnection = true)
        {
            RunMe runMe = new RunMe(description, func, waitForConnection);

            lock (_taskQueue)
            {
                _taskQueue.Add(runMe);
            }

            _runTasks.Poke();
            await runMe.Tcs.Task;
        }

        /// <summary>
        /// Has the same effect as the lambda attached to Closed during connect: it clears and
        /// disposes _connection.
        /// </summary>
        private void OnConnectionClosed(object sender, ConnectionClosedEventArgs args) => Disconnect();
    }
}
