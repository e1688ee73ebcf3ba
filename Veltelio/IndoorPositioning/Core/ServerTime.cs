/*
 * Supplies a clock corrected by an offset fetched from a server. Each conversion pokes a
 * background fetch task, which waits up to about ten seconds for Init to supply a client. It then
 * asks the server for UTC with a five second timeout, stores server UTC minus local UTC, and
 * caches the tick count in a file. If the fetch fails, it falls back to the cached offset, or to
 * zero if the file cannot be read. Callers that convert before any offset exists block on a
 * monitor until the fetch pulses it.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.ClrExtensions;
using Veltelio.Utils.CommonStd.Tasks;

namespace Veltelio.IndoorPositioning.Core
{
    public static class ServerTime
    {
        private static readonly string CacheFile = "Data/ServerTimeOffset.dat";
        private static readonly object TimeLock = new object();
        private static IServerTimeClient? _apiServerClient;
        /// <summary>
        /// Null until the first fetch attempt ends; every path of the fetch sets it before the
        /// finally block pulses waiters.
        /// </summary>
        private static TimeSpan? _offset;

        public static void Init(IServerTimeClient apiServerClient)
        {
            _apiServerClient = apiServerClient;
        }

        public static DateTime NorwayNow => UtcNow.ToNorwayLocalTime();

        public static DateTime UtcNow => ConvertToServerTime(DateTime.UtcNow);

        public static DateTime MinValue => DateTime.MinValue;
        public static DateTime MaxValue => DateTime.MaxValue;

        /// <summary>
        /// Reads zero while no fetch has finished, whereas UtcNow blocks until an offset exists.
        /// </summary>
        public static TimeSpan Offset => _offset ?? TimeSpan.Zero;

        private static readonly DoubleAsyncTask OffsetFetchTask = new(async () =>
        {
            try
            {
                Logging.Log("Getting utc time from unity...");

                // Polls at most 100 times at 100 ms, so about ten seconds, before giving up on
                // Init.
                for (var i = 0; i < 100 && _apiServerClient == null; i++)
                {
                    await Task.Delay(100);
                }

                if (_apiServerClient == null)
                    throw new Exception("Timeout waiting for ServerTime.Init()...");

                var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
                var startTime = (await _apiServerClient.GetServerUtcTimeAsync(cts.Token)).ServerTime;
                // Example: server reports 12:00:05 while local UTC reads 12:00:00, giving +5 s,
                // which every later conversion adds.
                _offset = startTime - DateTime.UtcNow;

                try
                {
                    // Written as decimal tick text, the format the fallback below parses with
                    // long.Parse.
                    await File.WriteAllBytesAsync(CacheFile, System.Text.Encoding.UTF8.GetBytes($"{_offset.Value.Ticks}"));
                }
                catch (Exception writeEx)
                {
                    Logging.LogError($"Failed to write server offset to file: {writeEx.Message}");
                }
            }
            catch (Exception ex)
            {
                Logging.LogError($"Failed to get servertime: {ex.Message}");

                try
                {
                    var offsetTicks = await File.ReadAllTextAsync(CacheFile);

                    _offset = TimeSpan.FromTicks(long.Parse(offsetTicks));
                }
                catch (Exception fileEx)
                {
                    Logging.LogError($"Failed to read old server offset from file: {fileEx.Message}");
                    // A zero offset makes conversions return local UTC unchanged.
                    _offset = TimeSpan.FromTicks(0);
                }
            }
            finally
            {
                // PulseAll runs under the lock after _offset is set, so threads blocked in
                // ConvertToServerTime wake to a value.
                lock (TimeLock)
                {
                    Monitor.PulseAll(TimeLock);
                }
            }
        }, TimeSpan.FromMinutes(10));

        public static DateTime ConvertToServerTime(DateTime utcTime)
        {
            OffsetFetchTask.Poke();

            if (_offset.HasValue)
                return utcTime + _offset.Value;

            lock (TimeLock)
            {
                // The second check under the lock catches a fetch that finished after the first
                // check; a pulse sent before Wait would be missed and Wait would block.
                if (_offset.HasValue)
                    return utcTime + _offset.Value;

                Monitor.Wait(TimeLock);
            }

            // Wait returns only after a pulse, which follows setting _offset.
            return utcTime + _offset!.Value;
        }
    }

    public class ServerTimeClient : IServerTimeClient
    {
        private readonly ServerClient _serverClient;

        public ServerTimeClient(ServerClient serverClient)
        {
            _serverClient = serverClient;
        }

        public Task<GetServerTimeResponse> GetServerUtcTimeAsync(System.Threading.CancellationToken ctsToken)
        {
            return _serverClient.GetServerUtcTimeAsync(ctsToken);
        }
    }

    public class FakeServerTimeClient : IServerTimeClient
    {
        public async Task<GetServerTimeResponse> GetServerUtcTimeAsync(System.Threading.CancellationToken ctsToken)
        {
            await Task.CompletedTask;

            // Returning local UTC makes the computed offset close to zero.
            return new GetServerTimeResponse { ServerTime = DateTime.UtcNow };
        }
    }
}
