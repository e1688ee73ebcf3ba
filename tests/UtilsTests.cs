/*
 * Exercises the shared utility library through xUnit facts: async runners, queues and pools,
 * streams, caches, string and time formatting, operation context and telemetry, config lookup, IP
 * networks, locks, comparers, business-hour timers and counters, each checked through its results.
 * A static constructor installs an async-local operation context provider and sends telemetry to
 * the nested Recorder. Every test shares that Recorder, which queues traces, events and log lines
 * for later checks. Because the Recorder is process-wide, tests that read it give their telemetry
 * a Guid-based name and filter on that name. The nested Box, Colour and Points types supply data
 * for the reflection, enum and points checks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Veltelio.Utils.CommonStd;
using Veltelio.Utils.CommonStd.Caching;
using Veltelio.Utils.CommonStd.Classes;
using Veltelio.Utils.CommonStd.ClrExtensions;
using Veltelio.Utils.CommonStd.Database;
using Veltelio.Utils.CommonStd.FromCommon.Comparison;
using Veltelio.Utils.CommonStd.FromCommon.Tools;
using Veltelio.Utils.CommonStd.Localization;
using Veltelio.Utils.CommonStd.Logging;
using Veltelio.Utils.CommonStd.OperationContext;
using Veltelio.Utils.CommonStd.Strings;
using Veltelio.Utils.CommonStd.Tasks;
using Veltelio.Utils.CommonStd.Telemetry;
using Veltelio.Utils.CommonStd.Tenant;
using Veltelio.Utils.CommonStd.TenantResolver;
using Veltelio.Utils.CommonStd.Threading;
using Veltelio.Utils.StringValidation;
using Xunit;
using OpContext = Veltelio.Utils.CommonStd.OperationContext.OperationContext;
using Tele = Veltelio.Utils.CommonStd.Telemetry.Telemetry;
using IpNet = Veltelio.Utils.CommonStd.FromCommon.Tools.IPNetwork;
using Settings = Veltelio.Utils.CommonStd.EventSettings.EventSettings;
using ActiveTimer = Veltelio.Utils.CommonStd.EventSettings.EventSettings.ActiveTimer;
using Days = Veltelio.Utils.CommonStd.EventSettings.EventSettings.ActiveTimer.TimerDays;
using Precision = Veltelio.Utils.CommonStd.ClrExtensions.MilitaryTime.Precision;

namespace Veltelio.Tests
{
    [Collection("Queue client")] // sets the process-wide Logger and OperationContext, which the in-process host uses
    public class UtilsTests
    {
        /// <summary>
        /// One sink shared by every test in the class. It is never cleared, so any test reading it
        /// must filter by a name unique to that test.
        /// </summary>
        private static readonly Recorder Record = new Recorder();

        /// <summary>
        /// Runs once before the first test. Tele.Init sends telemetry writes into Record so the
        /// telemetry tests can check them.
        /// </summary>
        static UtilsTests()
        {
            // The program's start does this: without a provider, a poke has no operation id to save.
            OpContext.Init(new AsyncLocalOperationContextProvider("tests"));
            Tele.Init(Record);
        }

        [Fact]
        public async Task Async_helpers_run_wait_and_keep_the_operation_context()
        {
            using var scope = new OperationContextScope(operationId: "c1-op");
            // RunSyncPreserveContext blocks on the async lambda and returns its value. The
            // Task.Yield forces a real continuation instead of a synchronous completion.
            Assert.Equal(42, AsyncHelper.RunSyncPreserveContext(async () => { await Task.Yield(); return 42; }));
            // The TaskCompletionSource is never completed, so WaitFor times out after 20 ms and
            // reports false.
            Assert.False(await AsyncHelper.WaitFor(new TaskCompletionSource<int>(), TimeSpan.FromMilliseconds(20)));
            // An already finished task passes the wait, and the returned wrapper's Result holds 7.
            Assert.Equal(7, (await AsyncHelper.WaitFor(Task.FromResult(7), TimeSpan.FromSeconds(5))).Result);
            // Both the sync and async overloads of NoExceptions.Run must swallow the thrown
            // exception, or the test fails here.
            NoExceptions.Run((Action)(() => throw new Exception("ignored")));
            await NoExceptions.Run(async () => throw new Exception("ignored"));

            var seen = new ConcurrentBag<string>();
            // Runs 20 items with 4 as the parallelism argument. Each item records the operation id
            // it sees after yielding, so any id other than the scope's "c1-op" means the context
            // did not flow into the parallel work.
            await Enumerable.Range(0, 20).ParallelForEachAsync(4, async i => { await Task.Yield(); seen.Add(OpContext.OperationId); });
            Assert.Equal(20, seen.Count);
            Assert.All(seen, id => Assert.Equal("c1-op", id));

            var runs = 0;
            // A single PokeAndWait must start exactly one run and wait for it, which the counter
            // checks.
            using var task = new DoubleAsyncTask(() => { Interlocked.Increment(ref runs); return Task.CompletedTask; });
            await task.PokeAndWait();
            Assert.Equal(1, runs);
        }

        [Fact]
        public async Task Pokes_during_a_run_merge_into_one_more_run()
        {
            using var scope = new OperationContextScope();
            // RunContinuationsAsynchronously keeps continuations off the thread that calls
            // SetResult, so the test thread carries on at once.
            var gate = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var runs = 0;
            // The run waits on the gate, so every poke below arrives while the first run is still
            // busy.
            using var task = new DoubleAsyncTask(async () => { Interlocked.Increment(ref runs); await gate.Task; });
            task.Poke();
            // Waits up to 5 s for the first run to start before poking again. Without this, the
            // pokes could land before any run began.
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref runs) == 1, 5000));
            // The five pokes and the PokeAndWait all arrive during the first run and must collapse
            // into one follow-up run, so runs ends at 2, not 7.
            for (var i = 0; i < 5; i++)
                task.Poke();
            // The wait is taken before the gate opens, so it covers the merged second run.
            var waiting = task.PokeAndWait();
            gate.SetResult(true);
            await waiting;
            Assert.Equal(2, runs);
        }

        [Fact]
        public void Sync_run_that_throws_gives_the_thread_its_context_back()
        {
            var before = SynchronizationContext.Current;
            // The exception thrown after the yield comes out wrapped in an AggregateException,
            // with the original as InnerException.
            var ex = Assert.Throws<AggregateException>(() => AsyncHelper.RunSyncPreserveContext(async () =>
            {
                await Task.Yield();
                throw new InvalidOperationException("down");
            }));
            Assert.IsType<InvalidOperationException>(ex.InnerException);
            // The thread's SynchronizationContext must be the same instance afterwards, even
            // though the delegate failed.
            Assert.Same(before, SynchronizationContext.Current);
        }

        [Fact]
        public async Task Queues_pool_and_ring_hand_items_on_in_order()
        {
            var queue = new SlimBlockingQueue<string>();
            queue.Add("a");
            queue.Add("b");
            // TakeAll drains the queued items in insertion order.
            Assert.Equal(new[] { "a", "b" }, queue.TakeAll());
            // Take on an empty queue blocks on a pool thread until the next Add hands it "c".
            var taker = Task.Run(() => queue.Take());
            queue.Add("c");
            Assert.Equal("c", await taker);
            queue.CompleteAdding();
            // Once adding is complete, Take on the empty queue returns null instead of blocking,
            // and any later Add throws.
            Assert.Null(queue.Take());
            Assert.Throws<InvalidOperationException>(() => queue.Add("d"));

            var asyncQueue = new SlimAsyncQueue<string>();
            // TakeAsync on an empty queue returns an unfinished task that the next AddAsync
            // completes.
            var waiting = asyncQueue.TakeAsync();
            Assert.False(waiting.IsCompleted);
            await asyncQueue.AddAsync("x");
            Assert.Equal("x", await waiting);
            var pending = asyncQueue.TakeAsync();
            // Completing the queue cancels a taker that is still waiting, so the pending task ends
            // with an OperationCanceledException or a subclass.
            await asyncQueue.CompleteAddingAsync();
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => pending);

            // The second delegate resets an instance: Clear empties the builder before it is
            // handed out again.
            var pool = new ObjectPool<StringBuilder>(() => new StringBuilder(), sb => sb.Clear());
            StringBuilder first;
            // Disposing the pooled item returns its builder to the pool.
            using (var item = pool.Get())
                (first = item.Value).Append("used");
            using (var item = pool.Get())
            {
                // The next Get must reuse the same builder, already cleared to length 0, which
                // leaves a pool of one.
                Assert.Same(first, item.Value);
                Assert.Equal(0, item.Value.Length);
            }
            Assert.Equal(1, pool.PoolSize);

            // Capacity is 4, so writing 1 to 6 overwrites the two oldest values and leaves 3, 4,
            // 5, 6, oldest first.
            var ring = new RingBuffer<int>(4);
            ring.Write(new[] { 1, 2, 3 });
            ring.Write(new[] { 4, 5, 6 });
            Assert.Equal(new[] { 3, 4, 5, 6 }, ring.ToArray());
        }

        [Fact]
        public async Task Buffered_network_stream_and_slip_stream_carry_bytes()
        {
            using var scope = new OperationContextScope();
            // Port 0 lets the system pick a free loopback port, which is read back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                using var client = new TcpClient();
                await client.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                using var server = await listener.AcceptTcpClientAsync();
                // The buffered stream holds both writes, and the server only gets the 11 bytes
                // after FlushAsync.
                using var buffered = new BufferedNetworkStream(client);
                buffered.Write(Encoding.ASCII.GetBytes("hello "), 0, 6);
                buffered.Write(Encoding.ASCII.GetBytes("world"), 0, 5);
                await buffered.FlushAsync();

                var received = new byte[11];
                using var cancel = new CancellationTokenSource(5000);
                // ReadAsync may return fewer bytes than asked, so the loop keeps reading until all
                // 11 arrive. The 5 s token stops a hung read.
                for (var got = 0; got < received.Length;)
                    got += await server.GetStream().ReadAsync(received, got, received.Length - got, cancel.Token);
                Assert.Equal("hello world", Encoding.ASCII.GetString(received));

                await server.GetStream().WriteAsync(Encoding.ASCII.GetBytes("ok"));
                // SingleByteReader takes one byte per call from the buffered stream, returning the
                // server's reply in order.
                var reader = new SingleByteReader(buffered);
                Assert.Equal((byte)'o', await reader.ReadAsync(cancel.Token));
                Assert.Equal((byte)'k', await reader.ReadAsync(cancel.Token));
            }
            finally
            {
                // Stopping the listener in finally frees the port even when an assertion fails.
                listener.Stop();
            }

            // On a blocking SlipStream, a read stays pending until bytes are written.
            using var slip = new SlipStream(blocking: true);
            var buffer = new byte[10];
            var read = slip.ReadAsync(buffer, 0, buffer.Length);
            Assert.False(read.IsCompleted);
            slip.Write(new byte[] { 1, 2 }, 0, 2);
            slip.Write(new byte[] { 3 }, 0, 1);
            var count = await read;
            // The pending read may complete with only the first write's 2 bytes, so a plain Read
            // picks up the rest before the comparison.
            if (count < 3)
                count += slip.Read(buffer, count, buffer.Length - count);
            Assert.Equal(new byte[] { 1, 2, 3 }, buffer.Take(count));
        }

        [Fact]
        public async Task Cached_value_is_served_until_it_expires()
        {
            // The random tenant keeps tenant-scoped entries apart from other tests.
            using var scope = new OperationContextScope(tenantId: Guid.NewGuid());
            var life = TimeSpan.FromSeconds(1);
            var refreshes = 0;
            // The factory appends a refresh counter to the key, so "k1" means the first load and
            // "k2" a reload after the 1 s life ran out.
            var auto = new AutoCache<string, string>("c3", k => Task.FromResult(k + Interlocked.Increment(ref refreshes)), life, 0);
            var typed = new Caching<Box>("c3", life);
            var scoped = new ScopedGuidCache();
            var tenant = OpContext.TenantId;
            var key = Guid.NewGuid().ToString();

            Assert.Equal("k1", await auto.LookupAsync("k"));
            typed.Set(key, new Box { Text = "typed" });
            scoped.Set(tenant, key, new Box { Text = "scoped" }, life);
            DistributedCache.Set(key, new Box { Text = "shared" }, life);

            // A second lookup within the life gives "k1" again, which shows the factory was not
            // called.
            Assert.Equal("k1", await auto.LookupAsync("k"));
            Assert.Equal("typed", typed.Get(key).Text);
            Assert.Equal("scoped", scoped.Get<Box>(tenant, key).Text);
            Assert.Equal("shared", DistributedCache.Get<Box>(key).Text);
            // Under another tenant the same key finds nothing in Caching<Box>.
            using (new OperationContextScope(tenantId: Guid.NewGuid()))
                Assert.Null(typed.Get(key));
            // ScopedGuidCache rejects Guid.Empty as a tenant by throwing an exception of exactly
            // type Exception.
            Assert.Throws<Exception>(() => scoped.Set(Guid.Empty, key, new Box(), life));

            // Waits the 1 s life plus a 100 ms margin, so every cache's entry has expired.
            await Task.Delay(life + TimeSpan.FromMilliseconds(100));
            Assert.Equal("k2", await auto.LookupAsync("k"));
            Assert.Null(typed.Get(key));
            Assert.Null(scoped.Get<Box>(tenant, key));
            Assert.Null(DistributedCache.Get<Box>(key));

            var lookup = new WeakLookup<int, Box>(i => new Box { Text = i.ToString() });
            // Arguments are evaluated left to right, so created comes from the first call (a new
            // value). createdAgain comes from the second call, which must return the same
            // instance.
            Assert.Same(lookup.GetValue(1, out var created), lookup.GetValue(1, out var createdAgain));
            Assert.True(created && !createdAgain);
        }

        [Fact]
        public async Task Auto_cache_shares_one_refresh_and_does_not_keep_a_failure()
        {
            using var scope = new OperationContextScope();
            var calls = 0;
            var gate = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The factory waits on the gate, so both lookups of "k" start before any value exists.
            // It throws for "bad" only after the gate opens.
            var cache = new AutoCache<string, string>("c3-fault", async k =>
            {
                Interlocked.Increment(ref calls);
                await gate.Task;
                return k == "bad" ? throw new IOException("down") : k + "!";
            }, TimeSpan.FromMinutes(1), 0);

            // Two lookups of the same key before completion share one factory call.
            var a = cache.LookupAsync("k");
            var b = cache.LookupAsync("k");
            gate.SetResult(true);
            Assert.Equal("k!", await a);
            Assert.Equal("k!", await b);
            // Each "bad" lookup calls the factory again, so the failure is not cached: 1 call for
            // "k" plus 2 for "bad" makes 3.
            await Assert.ThrowsAsync<IOException>(() => cache.LookupAsync("bad"));
            await Assert.ThrowsAsync<IOException>(() => cache.LookupAsync("bad"));
            Assert.Equal(3, calls);
        }

        [Fact]
        public void Strings_are_parsed_normalised_and_validated()
        {
            // Dashes become colons and hex letters become upper case. An address with only 5
            // octets gives null.
            Assert.Equal("00:11:AA:BB:CC:DD", "00-11-aa-bb-cc-dd".ToNullMacAddress());
            Assert.Null("00:11:AA:BB:CC".ToNullMacAddress());
            Assert.Equal("AB12", "ab-12".ToNullSerial());
            // Versions compare per numeric part, not as text: 10 beats 9 in the second part.
            Assert.True("1.10.0".VersionIsGreaterThan("1.9.5"));
            Assert.True("1.2-5".VersionIsGreaterThan("1.2 (beta)"));
            // A quoted phrase stays one token without its quotes, and replacing token 1 puts the
            // new text back in quotes.
            Assert.Equal(new[] { "set", "a b", "c" }, "set \"a b\" c".Tokenize());
            Assert.Equal("set \"x y\" c", "set \"a b\" c".ReplaceQuotedWord(1, "x y"));
            // Mixed-case hex input round-trips, with the output in lower case.
            Assert.Equal("00ff1a", StringUtils.ByteArrayToHex(StringUtils.HexToByteArray("00FF1a"), 0, 3));
            // In the expected result, the spaces are dropped and the leading + becomes 00.
            Assert.Equal("004791234567", "+47 912 34 567".FilterPhoneNumber(Iso3166TwoLetterCodes.Norway));
            // A valid number is paired with the same number with its last digit changed, which
            // must fail. The DK pair below follows the same pattern.
            Assert.True("01010750160".IsValidPersonalIdentityNumber("NO"));
            Assert.False("01010750161".IsValidPersonalIdentityNumber("NO"));
            Assert.False("A1010750160".IsValidPersonalIdentityNumber("NO")); // a letter is no 0
            Assert.True("0707614285".IsValidPersonalIdentityNumber("DK"));
            Assert.False("0707614284".IsValidPersonalIdentityNumber("DK"));
            Assert.True(Validation.AnyNullOrWhitespace("a", " "));
            // The pattern is lower case and the input upper case, so the match ignores case.
            Assert.True(RegexCache.Match("Device MAC=AA", @"mac=(\w+)", out var match));
            Assert.Equal("AA", match.Groups[1].Value);
            // "100" is read as seconds after the given base time, giving 1 minute 40 seconds past
            // it.
            Assert.Equal(new DateTime(1970, 1, 1, 0, 1, 40), "100".ToDateTime(new DateTime(1970, 1, 1)));
        }

        [Fact]
        public void Times_are_formatted_converted_and_cached()
        {
            var t = new DateTime(2026, 7, 4, 9, 5, 7, 89, DateTimeKind.Utc);
            // Without a precision argument, the format stops at minutes.
            Assert.Equal("2026-07-04 09:05", t.ToMilitaryDateTime());
            // Milliseconds are zero-padded to three digits, so 89 prints as 089.
            Assert.Equal("2026-07-04 09:05:07.089", t.ToMilitaryDateTime(Precision.Millisecond));
            Assert.Equal("2026-07-04_09-05-07", t.ToMilitaryDateTimeFileName(Precision.Second));
            Assert.Equal("2026-07-04T09:05:07Z", t.ToIso8601Utc());
            // A null DateTime? formats as an empty string, and a negative span is clamped to zero.
            Assert.Equal("", ((DateTime?)null).ToMilitaryDateTime());
            Assert.Equal(TimeSpan.Zero, ((TimeSpan?)TimeSpan.FromSeconds(-3)).GetIfGreaterThanZero());

            var calls = 0;
            // With minute precision, the delegate is only called when the minute changes.
            var formatter = new CachedTimeFormatter(d => { calls++; return d.ToMilitaryDateTime(); }, Precision.Minute);
            formatter.CacheFormat(t);
            // 09:05:37 falls in the same minute as the first call's 09:05:07, so the cached text
            // comes back. 09:06:07 forces a second call, making 2.
            Assert.Equal("2026-07-04 09:05", formatter.CacheFormat(t.AddSeconds(30)));
            Assert.Equal("2026-07-04 09:06", formatter.CacheFormat(t.AddMinutes(1)));
            Assert.Equal(2, calls);

            var before = CultureInfo.CurrentUICulture;
            // ThreadLocale sets the thread's UI culture for the scope and restores the previous
            // instance on dispose.
            using (new ThreadLocale(LanguageLocales.EnglishGB))
                Assert.Equal("en-GB", CultureInfo.CurrentUICulture.Name);
            Assert.Same(before, CultureInfo.CurrentUICulture);
        }

        [Fact]
        public void Operation_context_scopes_nest_and_telemetry_reaches_the_writer()
        {
            var tenant = Guid.NewGuid();
            // A Guid-based name makes this test's trace and log line unique in the shared Record.
            var name = "c6-" + tenant;
            using (new OperationContextScope(operationId: "outer", tenantId: tenant))
            {
                // A sub-scope gets a new operation id, records the outer id as its parent and
                // keeps the tenant. The outer id returns once the sub-scope ends.
                using (new OperationContextSubScope())
                {
                    Assert.Equal("outer", OpContext.ParentOperationId);
                    Assert.NotEqual("outer", OpContext.OperationId);
                    Assert.Equal(tenant, OpContext.TenantId);
                }
                Assert.Equal("outer", OpContext.OperationId);

                using (var perf = new TracePerformanceTelemetry(LogWriterLevel.Info, name))
                {
                    // The checkpoint counts 3 and 2 are summed into the trace's Count property as
                    // "5".
                    perf.Checkpoint("load", 3);
                    perf.Checkpoint("save", 2);
                }
                Logger.Init(Record); // just before its use: the in-process host tests set their own
                Logger.Warning("warn {0}", name);
            }

            // Single fails if disposing the telemetry wrote no trace with this name, or more than
            // one.
            var trace = Record.Traces.Single(t => t.Message == name);
            Assert.Equal(LogWriterLevel.Info, trace.SeverityLevel);
            Assert.Equal("5", trace.Properties["Count"]);
            Assert.Contains("load Dur:", trace.Properties["Checkpoints"]);
            // The Recorder stores the formatted message, so the {0} argument appears filled in.
            Assert.Contains("warn " + name, Record.Lines);
        }

        [Fact]
        public void Event_summary_with_an_unchanged_small_count_is_skipped()
        {
            var name = "c6-sample-" + Guid.NewGuid();
            // With a threshold of 10, counts below it are written only when they differ from the
            // previous one.
            var options = new PerformanceTelemetryOptions { OnlyCollectWhenValueGreaterOrEquals = 10 };
            // For counts 3, 3, 4, 12, the repeated 3 is skipped, 4 has changed and 12 meets the
            // threshold, giving three events.
            foreach (var count in new[] { 3, 3, 4, 12 })
                using (var perf = new EventPerformanceTelemetry(name, options))
                    perf.SetTotalCount(count);
            Assert.Equal(new[] { 3.0, 4.0, 12.0 }, Record.Events.Where(e => e.Name == name).Select(e => e.Metrics["Count"]));
        }

        [Fact]
        public void Connection_string_and_tenant_config_are_found_upwards_and_values_kept_per_tenant()
        {
            // A fresh temp directory keeps this test's config files apart, and it is deleted in
            // finally.
            var root = Directory.CreateTempSubdirectory("utils-c7-").FullName;
            try
            {
                var deep = Directory.CreateDirectory(Path.Combine(root, "a", "b")).FullName;
                // The file starts with a comment line and a blank line before the connection
                // string, which the resolver must skip.
                File.WriteAllText(Path.Combine(root, "ConnectionString-main.config"),
                    "# main database\n\nmetadata=res://*/M.csdl;provider=System.Data.SqlClient;provider connection string=\"data source=127.0.0.1;initial catalog=Ips;user id=ips;password=secret\"\n");
                // Tenant.config sits one level above the search start, with CRLF line endings and
                // a leading comment line.
                File.WriteAllText(Path.Combine(root, "a", "Tenant.config"), "# host\r\nsite1.local\r\n");

                // The search starts at deep, two levels below root and given with a trailing
                // slash, and walks upward to the main connection string file.
                var main = ConnectionStringResolver.Parse(ConnectionStringResolver.GetMainConnectionString(deep + "/"));
                Assert.Equal("127.0.0.1", main.DataSource);
                Assert.Equal("Ips", main.InitialCatalog);
                Assert.Equal("secret", main.Password);
                Assert.False(main.IntegratedSecurity);
                // The host override is found in the parent directory. Starting from the system
                // temp path, the test expects none.
                Assert.Equal("site1.local", new TenantConfigResolver(deep).GetHostOverride());
                Assert.Null(new TenantConfigResolver(Path.GetTempPath()).GetHostOverride());
            }
            finally
            {
                Directory.Delete(root, true);
            }

            var spawned = 0;
            // The factory runs once per tenant and stamps the value with the tenant id and a
            // creation number.
            var perTenant = new OnePerTenant<string>(() => OpContext.TenantId + "#" + Interlocked.Increment(ref spawned));
            var tenantA = Guid.NewGuid();
            var tenantB = Guid.NewGuid();
            string a;
            using (new OperationContextScope(tenantId: tenantA))
                a = perTenant.Value;
            // A second scope for tenant A gets the cached instance, not a new one.
            using (new OperationContextScope(tenantId: tenantA))
                Assert.Same(a, perTenant.Value);
            // Tenant B is created second, so its value ends in #2. The list then holds one value
            // per tenant, two in all.
            Assert.Equal(tenantB + "#2", perTenant.GetForTenant(tenantB));
            Assert.Equal(2, perTenant.ToList().Count);
        }

        [Fact]
        public void Addresses_are_matched_against_networks()
        {
            var net = new IpNet("10.1.0.0/16");
            // A /16 network covers any address whose first two octets match.
            Assert.True(net.Contains("10.1.200.3"));
            Assert.False(net.Contains("10.2.0.1"));
            // An IPv4-mapped IPv6 address does not count as inside an IPv4 network.
            Assert.False(net.Contains("::ffff:10.1.0.1"));
            Assert.True(new IpNet("fe80::/10").Contains("fe80::1"));
            // A network given without a prefix matches only that one address.
            Assert.True(new IpNet("192.168.1.7").Contains(IPAddress.Parse("192.168.1.7")));
            // 33 exceeds the 32 bits of an IPv4 address, so parsing fails.
            Assert.False(IpNet.TryParse("10.0.0.0/33", out _));
            // Returns true when the address is in any of the listed networks; here it is the
            // second one.
            Assert.True(IpTools.IsIpInRange("192.168.1.5", new[] { "10.0.0.0/8", "192.168.1.0/24" }));
            // Bits come most significant first: the top bit of the first octet is set and the next
            // seven are clear.
            Assert.Equal(new[] { true, false, false, false, false, false, false, false }, IPAddress.Parse("128.0.0.0").ToBitArray().Take(8));
        }

        [Fact]
        public async Task Locks_exclude_readers_while_writing_and_toggles_report_changes()
        {
            var lockable = new SpawnLockable<List<int>>();
            Task<int> reader;
            // While the write lock is held, the reader task must stay blocked, and Wait(50)
            // returning false shows it has not finished.
            using (lockable.GetWriteLock())
            {
                reader = Task.Run(() => { using (lockable.GetReadLock()) return lockable.Value.Count; });
                Assert.False(reader.Wait(50));
                lockable.Value.Add(1);
            }
            // Once the write lock is released, the reader sees the added item.
            Assert.Equal(1, await reader);

            var toggle = new Toggle();
            // Set returns true only when the value changes.
            Assert.True(toggle.Set(true));
            Assert.False(toggle.Set(true));
            Assert.True(toggle.Value);
            Assert.True(toggle.Set(false));

            var keeper = new TimeKeeper(TimeSpan.FromSeconds(30));
            // A new TimeKeeper starts expired. SetIfExpired restarts the 30 s period once, then
            // reports false until it expires again.
            Assert.True(keeper.Expired);
            Assert.True(keeper.SetIfExpired());
            Assert.False(keeper.SetIfExpired());
            Assert.InRange(keeper.SecondsRemaining, 29, 30);
            // OverrideDownOnly shortens the remaining time to 10 s but ignores the longer 60 s.
            keeper.OverrideDownOnly(TimeSpan.FromSeconds(10));
            keeper.OverrideDownOnly(TimeSpan.FromSeconds(60));
            Assert.InRange(keeper.SecondsRemaining, 9, 10);
        }

        [Fact]
        public void Values_are_compared_converted_and_named_by_reflection()
        {
            // The values differ in boxed type (long vs int) and the keys in insertion order, yet
            // the comparer treats the dictionaries as equal and hashes them alike.
            var x = new Dictionary<string, object> { ["a"] = 1L, ["b"] = "t" };
            var y = new Dictionary<string, object> { ["b"] = "t", ["a"] = 1 };
            Assert.True(x.CreateComparer().Equals(x, y));
            Assert.Equal(DictionaryEquality<string, object>.Default.GetHashCode(x), DictionaryEquality<string, object>.Default.GetHashCode(y));
            y["b"] = "u";
            Assert.False(DictionaryEquality<string, object>.Default.Equals(x, y));
            // CombineHash depends on order: swapping the inputs changes the result.
            Assert.NotEqual(HashHelper.CombineHash(1, 2), HashHelper.CombineHash(2, 1));

            var one = new Box { Text = "same" };
            var two = new Box { Text = "same" };
            // Compared only by Text, the two separate boxes count as one.
            Assert.Single(new[] { one, two }.Distinct(new PropertyComparer<Box>(nameof(Box.Text))));
            // Reference equality keeps the two boxes apart and drops the repeated one, leaving 2.
            Assert.Equal(2, new HashSet<Box>(new[] { one, two, one }, ObjectReferenceEqualityComparer<Box>.Default).Count);

            // A nested member access gives a dotted path.
            Assert.Equal("Inner.Text", Reflection.GetPropertyName<Box, string>(b => b.Inner.Text));
            Assert.Equal("Text", Reflection.GetPropertyName(() => one.Text));
            Assert.Equal(nameof(Box.Text), PropertyHelper<Box>.GetProperty(b => b.Text).Name);
            // TryConvert parses the text "1.5" into the double out value.
            Assert.True(SledgeHammerConverter.TryConvert("1.5", out double d) && d == 1.5);
            // "2.0" parses to the member with value 2, while "9" matches no member and gives null.
            Assert.Equal(Colour.Blue, EnumUtil.Parse<Colour>("2.0"));
            Assert.Null(EnumUtil.Parse<Colour>("9"));
            // The input matches the XmlEnum name "grønn" regardless of case.
            Assert.Equal(Colour.Green, EnumUtil.ParseXmlEnum<Colour>("GRØNN"));
            // The values come back in declaration order.
            Assert.Equal(new[] { Colour.Red, Colour.Blue, Colour.Green }, EnumUtil.GetValues<Colour>());
        }

        [Fact]
        public void Business_hours_follow_the_timers_days_and_hours()
        {
            // A Monday at midnight; the offsets below step into hours and days of that week.
            var monday = new DateTime(2026, 12, 14);
            var settings = new Settings
            {
                Timers = new List<ActiveTimer>
                {
                    new ActiveTimer(Days.Monday | Days.Friday, TimeSpan.FromHours(8), new TimeSpan(16, 59, 59), null, null),
                    new ActiveTimer(Days.Saturday, TimeSpan.FromHours(22), TimeSpan.FromHours(6), null, null),
                }
            };
            Assert.True(settings.IsInsideBusinessHours(monday.AddHours(10)));
            // Half a second after 16:59:59 still counts as inside, but 17:00 does not.
            Assert.True(settings.IsInsideBusinessHours(monday.AddHours(17).AddMilliseconds(-500)));
            Assert.False(settings.IsInsideBusinessHours(monday.AddHours(17)));
            // Tuesday has no timer.
            Assert.False(settings.IsInsideBusinessHours(monday.AddDays(1).AddHours(10)));
            // Sunday 03:00 falls within Saturday's overnight timer, and Sunday 07:00 comes after
            // it ends.
            Assert.True(settings.IsInsideBusinessHours(monday.AddDays(6).AddHours(3)));
            Assert.False(settings.IsInsideBusinessHours(monday.AddDays(6).AddHours(7)));
            // Settings with no timers treat every time as business hours.
            Assert.True(new Settings().IsInsideBusinessHours(monday));
            // From Monday 18:00, after that day's interval, the next start is Friday 08:00, four
            // days later.
            Assert.True(Settings.TryGetEarliestWanderingInterval(settings.Timers, monday.AddHours(18), out var next));
            Assert.Equal(monday.AddDays(4).AddHours(8), next.From);
        }

        [Fact]
        public void Every_running_timer_is_applicable()
        {
            var monday = new DateTime(2026, 12, 14);
            var early = new ActiveTimer(Days.Monday, TimeSpan.FromHours(8), TimeSpan.FromHours(12), null, null);
            var late = new ActiveTimer(Days.Monday, TimeSpan.FromHours(9), TimeSpan.FromHours(17), null, null);
            // At 10:00 both overlapping Monday timers are running, so both are returned in input
            // order.
            Assert.Equal(new[] { early, late }, Settings.GetApplicableIntervals(new[] { early, late }, monday.AddHours(10)));
        }

        [Fact]
        public void Stats_and_changes_are_tracked()
        {
            var points = new Points();
            points.Add(5);
            // Right after adding 5 the value lies between 4.5 and 5, allowing for some decay.
            Assert.InRange(points.Points, 4.5, 5);
            // Subtracting more than is held floors the value at 0.
            points.Add(-10);
            Assert.Equal(0.0, points.Points);

            // A default tracker reports no change, and setting a new value does. The extension
            // call on a null tracker reports false rather than throwing.
            Assert.False(new TrackChangeProperty<int>().IsChanged());
            var tracked = new TrackChangeProperty<int>(1, false);
            tracked.Set(2);
            Assert.True(tracked.IsChanged());
            Assert.False(((TrackChangeProperty<int>)null).IsChanged());

            var set = new Veltelio.Utils.CommonStd.FromCommon.Classes.ConcurrentHashSet<int>();
            Assert.True(set.Add(1));
            Assert.False(set.Add(1));
            set.Add(2);
            // Removing items while enumerating the set must not throw, and by the end every item
            // is gone.
            foreach (var item in set)
                set.RemoveWhere(i => i == item);
            Assert.Equal(0, set.Count);

            var observed = new List<string>();
            var observable = new Veltelio.Utils.CommonStd.FromCommon.Classes.SlimObservable<string>();
            // Changed receives the new value on each assignment.
            observable.Changed += observed.Add;
            observable.Value = "on";
            Assert.Equal(new[] { "on" }, observed);
            // Escaped braces stay literal, while {0:N2} formats with a comma group separator and
            // two decimals.
            Assert.Equal("1,234.50 {0}", Translation.VeltelioFormat("{0:N2} {{0}}", 1234.5));

            // Counts land in the second they were made and are averaged once that second is over.
            SpinWait.SpinUntil(() => DateTime.UtcNow.Millisecond < 500);
            var stats = new MinuteStatTracker();
            stats.Increment(3);
            // If the increment ran 300 ms into a second, this sleeps 800 ms and ends 100 ms into
            // the next second, after the count's second is over.
            Thread.Sleep(1100 - DateTime.UtcNow.Millisecond);
            Assert.Equal("3.0", stats.Average);
        }

        /// <summary>
        /// The explicit values let EnumUtil.Parse be tested numerically, and Green's XmlEnum name
        /// is what ParseXmlEnum matches.
        /// </summary>
        private enum Colour
        {
            Red = 1,
            Blue = 2,
            [XmlEnum("grønn")] Green = 3,
        }

        /// <summary>
        /// Data holder for the comparer and reflection tests; Inner provides a nested property
        /// path.
        /// </summary>
        public class Box
        {
            public string Text { get; set; }
            public Box Inner { get; set; }
        }

        /// <summary>
        /// Gives the test an Add method that forwards to the base class's Mod.
        /// </summary>
        private class Points : PointsPerSecond
        {
            public void Add(double points) => Mod(points);
        }

        /// <summary>
        /// Test sink for both telemetry and logging. Traces, events and formatted log lines go into
        /// thread-safe queues, and other telemetry kinds are dropped.
        /// </summary>
        private class Recorder : ITelemetryWriter, ILogWriter
        {
            public readonly ConcurrentQueue<TelemetryTrace> Traces = new ConcurrentQueue<TelemetryTrace>();
            public readonly ConcurrentQueue<TelemetryEvent> Events = new ConcurrentQueue<TelemetryEvent>();
            public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
            public void WriteEvent(TelemetryEvent telemetryEvent) => Events.Enqueue(telemetryEvent);
            public void WriteTrace(TelemetryTrace telemetryTrace) => Traces.Enqueue(telemetryTrace);
            public void WriteDependency(TelemetryDependency telemetryDependency) { }
            public void WriteRequest(TelemetryRequest telemetryRequest) { }
            public void WriteMetric(TelemetryMetric telemetryMetric) { }
            public void WriteAggregatedMetric(TelemetryAggregatedMetric telemetryMetric) { }
            public void WritePageView(TelemetryPageView telemetryPageView) { }
            /// <summary>
            /// SafeFormat fills the arguments into the format, and the expanded text is what the
            /// tests match.
            /// </summary>
            public void WriteDebug(string format, params object[] args) => Lines.Enqueue(StringUtils.SafeFormat(format, args));
            public void WriteInfo(string format, params object[] args) => Lines.Enqueue(StringUtils.SafeFormat(format, args));
            public void WriteWarning(string format, params object[] args) => Lines.Enqueue(StringUtils.SafeFormat(format, args));
            public void WriteError(string format, params object[] args) => Lines.Enqueue(StringUtils.SafeFormat(format, args));
            public void WriteException(Exception ex, string format, params object[] args) => Lines.Enqueue(StringUtils.SafeFormat(format, args));
            public void WriteFatal(string format, params object[] args) => Lines.Enqueue(StringUtils.SafeFormat(format, args));
            /// <summary>
            /// WriteEntry stores only the message and ignores details, exception and component.
            /// </summary>
            public void WriteEntry(LogWriterLevel level, string message, string details, Exception exception, string component) => Lines.Enqueue(message);
        }
    }
}
