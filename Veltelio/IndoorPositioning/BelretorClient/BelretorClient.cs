/*
 * Adapts the RENTEVAN API client to the host's IBelretorClient. Each public method builds a log
 * label, runs one API call through the ClientWrapper, checks the result and maps it to local
 * types. OnConnected, handed to the wrapper, wires backend events to the positioning engine
 * through ToEngine and stores the live connection that IsDead reads. A property read spans two
 * paths: ReadDeviceProperty parks a TaskCompletionSource in _pendingReads, and the
 * ReadDevicePropertyComplete and ReadDevicePropertyFailed handlers settle it. Failure handling
 * differs per method: some throw, some log and return null, and some return null or a failed flag
 * without logging.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Client.Alarms;
using Belretor.RENTEVAN.API.Client.Beacons;
using Belretor.RENTEVAN.API.Client.Beacons.Relay;
using Belretor.RENTEVAN.API.Client.Devices;
using Belretor.RENTEVAN.API.Client.Devices.Buttons;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Client.Devices.DevicePriority;
using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow;
using Belretor.RENTEVAN.API.Client.Messages;
using Belretor.RENTEVAN.API.Client.NetworkTree;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common.Identifiers;
using Veltelio.IndoorPositioning.Core;
using Veltelio.IndoorPositioningSystem.Host.Utils.OperationContext;
using Veltelio.UnityWebService.Client;
using Api = Belretor.RENTEVAN.API.Client;

namespace Veltelio.IndoorPositioning.BelretorClient
{
    /// <summary>
    /// The host's view of the backend: every call is queued on the ClientWrapper and runs against
    /// the RENTEVAN API client, answers are mapped to the light types of this folder. Calls that the console
    /// reports as "see log" answer null on failure, the others throw.
    /// </summary>
    public class BelretorClient : IBelretorClient
    {
        /// <summary>
        /// Device property that holds a device's system key (site and group mask), read by GETDEVICEINFO.
        /// Property ids are shown and typed as the hex of their identifier bytes.
        /// </summary>
        public static readonly Identifier WhiteListKeyProperty = new Identifier(new byte[] { 0x01, 0x10 });

        /// <summary>
        /// Limits how long to wait for the value event after the backend has accepted a read
        /// request.
        /// </summary>
        private static readonly TimeSpan ReadPropertyTimeout = TimeSpan.FromSeconds(30);

        private readonly ClientWrapper _wrapper;
        /// <summary>
        /// Assigned inside OnConnected's subscription run. It stays null until the first connect,
        /// and IsDead treats that as dead.
        /// </summary>
        private IBackendConnection _connection;
        /// <summary>
        /// Keyed by device and the property's hex text, so the events, which carry an Identifier,
        /// find the same entry. Only one waiter exists per device and property; a newer read
        /// replaces the older entry.
        /// </summary>
        private readonly ConcurrentDictionary<(DeviceId, string), TaskCompletionSource<byte[]>> _pendingReads = new();

        public BelretorClient()
        {
            // Passes OnConnected to the wrapper, which calls it with itself after connecting.
            _wrapper = new ClientWrapper(OnConnected);
        }

        public bool UsingBelretor { get; set; } = true;

        public DateTime? Initialized => _wrapper.Initialized;

        /// <summary>
        /// When UsingBelretor is false the client never counts as dead. Otherwise only a connection
        /// whose IsConnected is true counts as alive, so before the first connect, with _connection
        /// null, IsDead is true.
        /// </summary>
        public bool IsDead => UsingBelretor && _connection?.IsConnected != true;

        public bool IsHealthy => !IsDead;

        /// <summary>
        /// Set by the Closed and Disconnected handlers in OnConnected; holds default(DateTime)
        /// until one of them fires.
        /// </summary>
        public DateTime LastDeath { get; private set; }

        public void Connect() => _wrapper.Connect();

        public void Disconnect() => _wrapper.Disconnect();

        /// <summary>
        /// Runs after each connect: subscribes to the events the engine takes and to the answers of
        /// property reads, then reports alarms the backend already holds.
        /// </summary>
        private async Task OnConnected(ClientWrapper wrapper)
        {
            await wrapper.RunAsync("Subscribe to Belretor events", async c =>
            {
                // Closed stamps the time without logging, unlike Disconnected below.
                c.Closed += (_, _) => LastDeath = ServerTime.UtcNow;
                // The connection reconnects by itself after a drop: the drop is logged and kept for
                // HEALTH, and the alarms the backend holds are read again once the link is back.
                c.Disconnected += (_, e) =>
                {
                    LastDeath = ServerTime.UtcNow;
                    Logging.LogWarning($"Lost the link to Belretor {Program.Configuration.Settings.BelretorHostname}: {e.CloseResult}");
                };
                // The handler is an async lambda, so an exception would not reach the event's
                // raiser; the catch inside logs it instead.
                c.Connected += async (_, _) =>
                {
                    Logging.Log($"Reconnected to Belretor {Program.Configuration.Settings.BelretorHostname}");
                    // The event comes on a thread of the connection's, outside any operation.
                    try
                    {
                        // Wraps the call the same way ToEngine wraps engine work, so the alarm
                        // requests run inside an operation id.
                        using (new DisposableOperationId())
                        {
                            await RequestExistingAlarms();
                        }
                    }
                    catch (Exception e)
                    {
                        Logging.LogError($"RequestExistingAlarms after the reconnect failed: {e.Message}");
                    }
                };
                // Each subscription passes the event to the engine through ToEngine, with device
                // and parent ids converted to their string form.
                await c.SubscribeTo<DeviceSignalUpdated>((e, _) => ToEngine("DeviceSignalUpdated", ips =>
                    ips.OnDeviceSignalUpdate(new IndoorPositioning.DeviceSignalUpdate
                    {
                        Id = e.Id.ToString(),
                        ParentId = e.ParentId.ToString(),
                        Signal = e.Signal
                    })));
                await c.SubscribeTo<BeaconSignalUpdated>((e, _) => ToEngine("BeaconSignalUpdated", ips =>
                {
                    ips.BeaconSignalUpdated(e.Id.ToString(), e.Signal, "Belretor");
                    return Task.CompletedTask;
                }));
                await c.SubscribeTo<BeaconBatteryUpdated>((e, _) => ToEngine("BeaconBatteryUpdated", ips =>
                {
                    ips.BeaconBatteryUpdated(new Events.BeaconBatteryUpdate { Id = e.Id.ToString(), BatteryPercentage = e.BatteryLevel, TimeUtc = ServerTime.UtcNow });
                    return Task.CompletedTask;
                }));
                // Updates only devices found in the engine's Trackers; battery events for any
                // other device are ignored.
                await c.SubscribeTo<DeviceBatteryUpdated>((e, _) => ToEngine("DeviceBatteryUpdated", ips =>
                    ips.Trackers.TryGetValue(e.Id.ToString(), out var tracker)
                        ? tracker.UpdateAsync(TrackerFields.BatteryPercentage | TrackerFields.BatteryPercentageTime,
                            null, null, null, e.BatteryLevel, ServerTime.UtcNow, null)
                        : Task.CompletedTask));
                await c.SubscribeTo<DeviceButtonPressed>((e, _) => ToEngine("DeviceButtonPressed", ips =>
                    ips.TriggerAlarmOnDevice(e.DeviceId.ToString(), EventTriggerAction.EmergencyPressed)));
                // These two handlers bypass ToEngine because they only settle a waiting read.
                // TryRemove settles each entry at most once and ignores events that have no
                // waiter.
                await c.SubscribeTo<ReadDevicePropertyComplete>((e, _) =>
                {
                    if (_pendingReads.TryRemove((e.DeviceId, PropertyText(e.Property)), out var read))
                    {
                        read.TrySetResult(e.Value);
                    }
                });
                await c.SubscribeTo<ReadDevicePropertyFailed>((e, _) =>
                {
                    if (_pendingReads.TryRemove((e.DeviceId, PropertyText(e.Property)), out var read))
                    {
                        read.TrySetException(new Exception($"ReadDeviceProperty failed: {e.Reason} (device result {e.DeviceResultCode})"));
                    }
                });
                // Stored only after every subscription is in place.
                _connection = c;
            });

            // The ??= keeps the time of the first successful connect; later runs of OnConnected
            // leave it unchanged.
            wrapper.Initialized ??= ServerTime.UtcNow;
            Logging.Log($"Connected to Belretor {Program.Configuration.Settings.BelretorHostname}");
            // Runs as a separate wrapper call after the subscription run has completed.
            await RequestExistingAlarms();
        }

        /// <summary>
        /// Backend events arrive on the connection's thread; the engine's work runs apart, each event
        /// in an operation of its own, so a slow engine never holds the connection up.
        /// </summary>
        private static void ToEngine(string what, Func<IIndoorPositioning, Task> action)
        {
            var ips = Program.Ips;
            // Events that arrive before the engine exists are dropped, not queued.
            if (ips == null)
            {
                return;
            }

            // Not awaited: the event handler returns at once while the engine call continues on
            // the thread pool, and failures are only logged.
            Task.Run(async () =>
            {
                // Each event is an operation of its own, as the receivers' reports are: the engine's
                // background reports need an operation id.
                try
                {
                    using (new DisposableOperationId())
                    {
                        await action(ips);
                    }
                }
                catch (Exception e)
                {
                    Logging.LogError($"Belretor event {what} failed in the engine: {e.Message}");
                }
            });
        }

        /// <summary>
        /// PropertyText prints uppercase hex, and PropertyIdentifier parses hex in either case. For
        /// example, "0110" and "0110" give the same bytes and the same key, while text such as
        /// "0x0110" or an odd number of digits makes Convert.FromHexString throw.
        /// </summary>
        private static string PropertyText(Identifier property) => property.ToString();

        private static Identifier PropertyIdentifier(string property) => new Identifier(Convert.FromHexString(property));

        /// <summary>
        /// Maps null to null, so a single lookup can report a missing device and list results map
        /// element by element.
        /// </summary>
        private static Device ToDevice(Api.Devices.Device d) => d == null
            ? null
            : new Device
            {
                Id = d.Id.ToString(),
                LastActive = d.LastActive,
                FirmwareVersion = d.FirmwareVersion,
                HardwareVersion = d.HardwareVersion,
                BatteryLevel = d.BatteryLevel,
                Mode = d.Mode.ToString(),
                ModelNumber = d.ModelNumber
            };

        private static BelretorBeacon ToBeacon(Api.Beacons.Beacon b) => b == null
            ? null
            : new BelretorBeacon
            {
                Id = b.Id.ToString(),
                Mode = b.Mode.ToString(),
                ScanWindow = b.ScanWindow,
                BatteryLevel = b.BatteryLevel,
                FirmwareVersion = b.FirmwareVersion,
                HardwareVersion = b.HardwareVersion,
                LastActive = b.LastActive,
                ParentId = b.ParentId.ToString(),
                GatewayId = b.GatewayId.ToString()
            };

        public async Task<Alarm> GetAlarm(string logDec, string trackerId)
        {
            var alarm = await _wrapper.RunAsync($"{logDec}: GetAlarm {trackerId}", c => c.GetAlarm(DeviceId.Parse(trackerId)));
            // A null API answer gives a null Alarm; only the Raised flag is carried over.
            return alarm == null ? null : new Alarm { Raised = alarm.Raised };
        }

        public async Task RequestExistingAlarms()
        {
            var alarms = await _wrapper.RunAsync("RequestExistingAlarms", c => c.GetAlarms());
            // Only raised alarms reach the engine. Each goes through its own ToEngine task, so the
            // engine may see them in any order.
            foreach (var alarm in alarms.Where(a => a.Raised))
            {
                ToEngine("existing alarm", ips => ips.TriggerAlarmOnDevice(alarm.DeviceId.ToString(), EventTriggerAction.EmergencyPressed));
            }
        }

        public async Task<AlarmClearResult> ClearAlarm(string trackerId, string requester)
        {
            // Throws on a failed result. The Cleared time is this host's server time, not a value
            // taken from the backend.
            var result = await _wrapper.RunAsync($"{requester}: ClearAlarm {trackerId}", c => c.ClearAlarm(DeviceId.Parse(trackerId)));
            if (!result.Success)
            {
                throw new Exception($"ClearAlarm on {trackerId} failed: {result.Status} {result.ErrorMessage}");
            }

            return new AlarmClearResult { DeviceId = DeviceId.Parse(trackerId), Cleared = ServerTime.UtcNow };
        }

        public async Task<byte?> SetBeaconScanWindow(string beaconId, byte windowSize, string requester, bool throwErrors)
        {
            try
            {
                var result = await _wrapper.RunAsync($"{requester}: SetScanWindow {beaconId} {windowSize}", c => c.SetScanWindow(DeviceId.Parse(beaconId), windowSize));
                if (!result.Success)
                {
                    throw new Exception($"SetScanWindow on {beaconId} failed: {result.Status} {result.ErrorMessage}");
                }

                return windowSize;
            }
            catch (Exception e) when (!throwErrors)
            {
                Logging.LogError(e.Message);
                return null;
            }
        }

        public async Task<Device[]> GetDevices(string logDec)
        {
            var devices = await _wrapper.RunAsync($"{logDec}: GetDevices", c => c.GetDevices());
            // Keeps the backend's order; each element goes through ToDevice.
            return devices.Select(ToDevice).ToArray();
        }

        public async Task<Device> GetDevice(string logDec, string Id)
        {
            return ToDevice(await _wrapper.RunAsync($"{logDec}: GetDevice {Id}", c => c.GetDevice(DeviceId.Parse(Id))));
        }

        public async Task<BelretorBeacon[]> GetBeacons(string logDec)
        {
            var beacons = await _wrapper.RunAsync($"{logDec}: GetBeacons", c => c.GetBeacons());
            return beacons.Select(ToBeacon).ToArray();
        }

        public async Task<BelretorBeacon> GetBeacon(string logDec, string Id)
        {
            return ToBeacon(await _wrapper.RunAsync($"{logDec}: GetBeacon {Id}", c => c.GetBeacon(DeviceId.Parse(Id))));
        }

        /// <summary>
        /// Never throws: a failed result and any exception both log and return null.
        /// </summary>
        public async Task<GetAntennaResponse> GetAntenna(string beaconUpdateAntennaGet, string key)
        {
            try
            {
                var result = await _wrapper.RunAsync($"{beaconUpdateAntennaGet}: GetAntenna {key}", c => c.GetAntenna(DeviceId.Parse(key)));
                if (!result.Success)
                {
                    Logging.LogError($"GetAntenna on {key} failed: {result.Status} {result.ErrorMessage}");
                    return null;
                }

                // Converts the API antenna value to the local enum through its byte value.
                return new GetAntennaResponse { Success = true, AntennaType = (AntennaType?)(byte?)result.AntennaType };
            }
            catch (Exception e)
            {
                Logging.LogError($"GetAntenna on {key} failed: {e.Message}");
                return null;
            }
        }

        public async Task<AntennaType?> SelectAntenna(string beaconId, AntennaType antennaType, string requester, bool throwErrors)
        {
            try
            {
                var result = await _wrapper.RunAsync($"{requester}: SelectAntenna {beaconId} {antennaType}",
                    c => c.SelectAntenna(DeviceId.Parse(beaconId), (Api.Devices.Functionality.Antenna.AntennaType)(byte)antennaType));
                if (!result.Success)
                {
                    throw new Exception($"SelectAntenna on {beaconId} failed: {result.Status} {result.ErrorMessage}");
                }

                return antennaType;
            }
            catch (Exception e) when (!throwErrors)
            {
                Logging.LogError(e.Message);
                return null;
            }
        }

        public async Task<GetLockResponse> GetLock(string logDec, string id)
        {
            var result = await _wrapper.RunAsync($"{logDec}: GetLock {id}", c => c.GetLock(DeviceId.Parse(id)));
            // A failed result gives a response with a null Lock rather than an exception.
            return new GetLockResponse { Lock = result.Success ? result.Lock : null };
        }

        public async Task SetDevicePriority(string trackerId, bool priority, string logDec, bool waitForConnection)
        {
            var result = await _wrapper.RunAsync($"{logDec}: SetDevicePriority {trackerId} {priority}",
                c => c.SetDevicePriority(DeviceId.Parse(trackerId), priority), waitForConnection);
            if (!result.Success)
            {
                throw new Exception($"SetDevicePriority on {trackerId} failed: {result.Status} {result.ErrorMessage}");
            }
        }

        public async Task<DevicePriority> GetDevicePriority(string id, string logDec)
        {
            var result = await _wrapper.RunAsync($"{logDec}: GetDevicePriority {id}", c => c.GetDevicePriority(DeviceId.Parse(id)));
            // A null API answer gives null; otherwise only Priority is copied.
            return result == null ? null : new DevicePriority { Priority = result.Priority };
        }

        public async Task<SetDevicePropertyResponse> SetDeviceProperty(string logDec, string trackerId, string property, byte[] value)
        {
            var result = await _wrapper.RunAsync($"{logDec}: WriteDeviceProperty {trackerId} {property}",
                c => c.WriteDeviceProperty(DeviceId.Parse(trackerId), PropertyIdentifier(property), MtMessagePriority.Medium, value));
            // Reports failure through Success and the Status text instead of throwing.
            return new SetDevicePropertyResponse { Success = result.Success, Status = result.Status.ToString() };
        }

        public async Task<GetDevicePropertiesResponse> GetDeviceProperties(string logDec, string Id)
        {
            var result = await _wrapper.RunAsync($"{logDec}: GetDeviceProperties {Id}", c => c.GetDeviceProperties(DeviceId.Parse(Id)));
            // Null Properties become an empty array, and each property id is returned as hex text.
            return new GetDevicePropertiesResponse
            {
                Success = result.Success,
                Properties = (result.Properties ?? Array.Empty<Api.Devices.DeviceProperty.DeviceProperty>()).Select(p => new DeviceProperty { Property = PropertyText(p.Property), Value = p.Value }).ToArray()
            };
        }

        /// <summary>
        /// The backend only acknowledges a read; the value comes with the ReadDevicePropertyComplete
        /// event, which is awaited here outside the command queue.
        /// </summary>
        public async Task<ReadDevicePropertyResult> ReadDeviceProperty(string requester, string deviceMac, string propertyId)
        {
            var deviceId = DeviceId.Parse(deviceMac);
            var property = PropertyIdentifier(propertyId);
            var key = (deviceId, PropertyText(property));
            // RunContinuationsAsynchronously keeps the awaiting code off the connection thread
            // that delivers the event.
            var read = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Registered before the request is sent, so a value event that arrives before RunAsync
            // returns still finds its waiter.
            _pendingReads[key] = read;
            try
            {
                var result = await _wrapper.RunAsync($"{requester}: ReadDeviceProperty {deviceMac} {propertyId}",
                    c => c.ReadDeviceProperty(deviceId, property));
                if (!result.Success)
                {
                    throw new Exception($"ReadDeviceProperty on {deviceMac} failed: {result.Status}");
                }

                // The timeout starts only once the backend has accepted the request. A value
                // arriving 31 s later makes this throw TimeoutException, and the late event then
                // finds no entry.
                if (await Task.WhenAny(read.Task, Task.Delay(ReadPropertyTimeout)) != read.Task)
                {
                    throw new TimeoutException($"ReadDeviceProperty on {deviceMac}: no value within {ReadPropertyTimeout.TotalSeconds} s");
                }

                // If the Failed handler settled the read, awaiting it rethrows that exception to
                // the caller.
                return new ReadDevicePropertyResult { Value = await read.Task };
            }
            finally
            {
                // Removes the entry only while it still holds this read, so a newer read of the
                // same device and property is left in place.
                _pendingReads.TryRemove(new KeyValuePair<(DeviceId, string), TaskCompletionSource<byte[]>>(key, read));
            }
        }

        public async Task<List<RelayEntry>> GetRelayEntries(string beaconId, string requester)
        {
            try
            {
                var result = await _wrapper.RunAsync($"{requester}: RequestRelayEntries {beaconId}", c => c.RequestRelayEntries(DeviceId.Parse(beaconId)));
                if (!result.Success)
                {
                    Logging.LogError($"RequestRelayEntries on {beaconId} failed: {result.Status} {result.ErrorMessage}");
                    return null;
                }

                // Null Entries give an empty list, and the entry type and both relay actions are
                // mapped by byte value.
                return (result.Entries ?? new List<Api.Beacons.Relay.RelayEntry>()).Select(e => new RelayEntry
                {
                    RelayId = e.RelayId.ToString(),
                    RelayEntryIdentifier = e.RelayEntryIdentifier,
                    Type = (RelayEntryType)(byte)e.Type,
                    SignalRadius = e.SignalRadius,
                    Priority = e.Priority,
                    OnEnterRadiusDelay = e.OnEnterRadiusDelay,
                    OnEnterRadiusAction = (RelayState)(byte)e.OnEnterRadiusAction,
                    OnLeaveRadiusDelay = e.OnLeaveRadiusDelay,
                    OnLeaveRadiusAction = (RelayState)(byte)e.OnLeaveRadiusAction
                }).ToList();
            }
            catch (Exception e)
            {
                Logging.LogError($"RequestRelayEntries on {beaconId} failed: {e.Message}");
                return null;
            }
        }

        public async Task<SetRelayStateSucceed> SetRelayState(string relayId, RelayState relayState, string requester)
        {
            var result = await _wrapper.RunAsync($"{requester}: SetRelayState {relayId} {relayState}",
                c => c.SetRelayState(DeviceId.Parse(relayId), (Api.Beacons.Relay.RelayState)(byte)relayState));
            if (!result.Success)
            {
                throw new Exception($"SetRelayState on {relayId} failed: {result.Status} {result.ErrorMessage}");
            }

            return new SetRelayStateSucceed();
        }

        public async Task<RelayEntryRemoved> RemoveRelayEntry(string relayId, ulong relayEntryIdentifier, RelayEntryType type, string requester)
        {
            // The :X format writes the identifier in hex in the log label; for example, 6699
            // appears as 0x1A2B.
            var result = await _wrapper.RunAsync($"{requester}: RemoveRelayEntry {relayId} {type} 0x{relayEntryIdentifier:X}",
                c => c.RemoveRelayEntry(DeviceId.Parse(relayId), (Api.Beacons.Relay.RelayEntryType)(byte)type, relayEntryIdentifier));
            if (!result.Success)
            {
                throw new Exception($"RemoveRelayEntry on {relayId} failed: {result.Status} {result.ErrorMessage}");
            }

            return new RelayEntryRemoved();
        }

        /// <summary>
        /// A device entry names the device by its address; a group entry by site (upper 32 bits) and
        /// group mask (lower 32 bits), as the API client's call composes it.
        /// </summary>
        public async Task<RelayEntryAdded> AddRelayEntry(string relayId, ulong relayEntryIdentifier, RelayEntryType type, sbyte signalRadius, byte priority, TimeSpan onEnterRadiusDelay, RelayState onEnterRadiusAction, TimeSpan onLeaveRadiusDelay, RelayState onLeaveRadiusAction, string requester)
        {
            var relay = DeviceId.Parse(relayId);
            var onEnter = (Api.Beacons.Relay.RelayState)(byte)onEnterRadiusAction;
            var onLeave = (Api.Beacons.Relay.RelayState)(byte)onLeaveRadiusAction;
            // For a group entry, the identifier 0x0000000500000003 gives site 5 and mask 3. The
            // site is cast to ushort, so only bits 32 to 47 are passed on. For a device entry, the
            // whole 64-bit value becomes the DeviceId.
            var result = await _wrapper.RunAsync($"{requester}: AddRelayEntry {relayId} {type} 0x{relayEntryIdentifier:X}", c => type == RelayEntryType.Group
                ? c.AddGroupRelayEntry(relay, (ushort)(relayEntryIdentifier >> 32), (uint)relayEntryIdentifier, signalRadius, priority, onEnterRadiusDelay, onEnter, onLeaveRadiusDelay, onLeave)
                : c.AddDeviceRelayEntry(relay, new DeviceId(relayEntryIdentifier), signalRadius, priority, onEnterRadiusDelay, onEnter, onLeaveRadiusDelay, onLeave));
            if (!result.Success)
            {
                throw new Exception($"AddRelayEntry on {relayId} failed: {result.Status} {result.ErrorMessage}");
            }

            return new RelayEntryAdded();
        }

        public async Task<NetworkNode[]> GetNetworkNodes(string logDec)
        {
            var nodes = await _wrapper.RunAsync($"{logDec}: GetNetworkNodes", c => c.GetNetworkNodes());
            // A missing parent stays null, and missing children become an empty array.
            return nodes.Select(n => new NetworkNode
            {
                Type = (NodeType)(byte)n.Type,
                Id = n.Id.ToString(),
                ParentNodeId = n.ParentNodeId?.ToString(),
                ChildNodes = n.ChildNodes?.Select(child => child.ToString()).ToArray() ?? Array.Empty<string>()
            }).ToArray();
        }

        public async Task SendTextToTracker(string id, string text)
        {
            // Unlike the other calls, this log label has no requester prefix.
            var result = await _wrapper.RunAsync($"SendMessage {id}", c => c.SendMessage(DeviceId.Parse(id), text));
            if (!result.Success)
            {
                throw new Exception($"SendMessage to {id} failed: {result.Status} {result.ErrorMessage}");
            }
        }

        public async Task<DeviceModeUpdated> SwitchDeviceMode(string deviceIdString, DeviceMode mode, string logDec)
        {
            var result = await _wrapper.RunAsync($"{logDec}: SwitchDeviceMode {deviceIdString} {mode}",
                c => c.SwitchDeviceMode(DeviceId.Parse(deviceIdString), (Api.Devices.DeviceMode.DeviceMode)(byte)mode));
            // Failure returns null instead of throwing, and nothing is logged here.
            return result.Success ? new DeviceModeUpdated() : null;
        }

        public async Task<DevicesDisconnected> DisconnectDevices(string beaconId, string logDec)
        {
            var result = await _wrapper.RunAsync($"{logDec}: DisconnectDevices {beaconId}", c => c.DisconnectDevices(DeviceId.Parse(beaconId)));
            // Failure returns null in the same way, without logging.
            return result.Success ? new DevicesDisconnected() : null;
        }
    }
}
