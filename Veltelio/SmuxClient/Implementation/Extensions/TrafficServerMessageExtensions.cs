/*
 * Turns telemetry and device or controller state into smux messages whose text is a command word,
 * a space, and Base64 of UTF-8 JSON. Telemetry and prebuilt messages go into one static queue,
 * which a send routine drains through the client returned by the fetcher given to
 * ConfigureQueueClient, so that call must come first. Device and controller state go straight
 * through the client passed in. Device state sends only the fields that changed since that
 * device's last report.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Veltelio.MelmeTra.Contracts;
using Veltelio.SmuxClient.Contracts;
using Veltelio.Utils.CommonStd.OperationContext;
using Veltelio.Utils.CommonStd.Tasks;

namespace Veltelio.SmuxClient.Implementation.Extensions
{
    public static class TrafficServerMessageExtensions
    {
        /// <summary>
        /// Set by ConfigureQueueClient; while it is null the queued writes throw. The send routine
        /// awaits it on each run to get the client that sends.
        /// </summary>
        private static Func<Task<ISmuxMessageClient>> _clientFetcher = null;

        private static readonly ConcurrentQueue<SmuxMessage> MessageQueue = new ConcurrentQueue<SmuxMessage>();
        private static readonly DoubleAsyncTask SendTask = new DoubleAsyncTask(async () =>
        {
            var client = await _clientFetcher();
            if (client == null)
            {
                return;
            }

            // Peeks instead of dequeuing, so a failed message stays at the head and is retried
            // every second while later messages wait behind it, which keeps their order.
            while (MessageQueue.TryPeek(out var msg))
            {
                msg.RetryInProgress = true;
                if (await client.SendMessage(msg))
                {
                    // This is the only dequeue in the class, so the item removed is the msg just
                    // sent.
                    MessageQueue.TryDequeue(out var _);
                }
                else
                {
                    await Task.Delay(1000);
                }
            }
        })
        {
            AutoPoke = TimeSpan.FromSeconds(10)
        };

        /// <summary>
        /// The client argument is unused; the message is queued for the fetched client.
        /// </summary>
        public static async Task WriteTelemetry(this ISmuxMessageClient client, TelemetryInfo telemetry)
        {
            // Makes the method async without real awaiting, so the not-configured exception
            // reaches the caller through the returned Task rather than from the call itself.
            await Task.CompletedTask;
            if (_clientFetcher == null)
            {
                throw new Exception("Queue smux client not initialized. Please call ConfigureQueueClient()");
            }

            if (telemetry.Properties == null)
            {
                telemetry.Properties = new System.Collections.Generic.Dictionary<string, string>();
            }
            // Mutates the caller's object, and Dictionary.Add throws on a duplicate key, so
            // sending the same TelemetryInfo twice, or one whose Properties already holds this
            // key, fails.
            telemetry.Properties.Add("Device time utc", DateTime.UtcNow.ToString());
            
            var msg = new SmuxMessage
            {
                OperationId = OperationContext.OperationId,
                Message = "telemetry " + Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(telemetry))),
            };

            MessageQueue.Enqueue(msg);
            SendTask.Poke();
        }

        /// <summary>
        /// Queues the message unchanged and also ignores the client argument.
        /// </summary>
        public static async Task EnqueueMessage(this ISmuxMessageClient client, SmuxMessage message)
        {
            await Task.CompletedTask;
            if (_clientFetcher == null)
            {
                throw new Exception("Queue smux client not initialized. Please call ConfigureQueueClient()");
            }

            MessageQueue.Enqueue(message);
            SendTask.Poke();
        }

        /// <summary>
        /// Must run before any queued write; a later call replaces the fetcher.
        /// </summary>
        public static void ConfigureQueueClient(Func<Task<ISmuxMessageClient>> clientFetcher)
        {
            _clientFetcher = clientFetcher;
        }
        
        /// <summary>
        /// For each device, the merged state last reported, used to send only the fields that
        /// changed.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, DeviceStateChanged> LastReportedMessages =
            new ConcurrentDictionary<Guid, DeviceStateChanged>();

        public static async Task WriteDeviceStateChangesAsync(
            this ISmuxMessageClient client, 
            Guid deviceId, 
            DateTime lastSeen, 
            int? batteryLevel = null, 
            int? signalStrength = null, 
            Guid? zoneId = null,
            Position position = null,
            string localIp = null,
            string firmwareVersion = null)
        {
            // A new device is compared against an empty state, so its first report sends every
            // non-null field.
            if (!LastReportedMessages.TryGetValue(deviceId, out var lastMessageCached)) lastMessageCached = new DeviceStateChanged();
            
            // Each field is null when it equals the cache. For example, with a cached battery of
            // 80, reporting 80 sends null and reporting 75 sends 75; a null argument also sends
            // null, so a value can't be cleared. Placement is sent whole when the zone or any
            // coordinate differs, and a null position against cached coordinates sends a Placement
            // without a Position.
            var deviceStateChanged = new DeviceStateChanged
            {
                DeviceId = deviceId,
                TimestampUtc = lastSeen,
                
                BatteryLevel = lastMessageCached.BatteryLevel == batteryLevel ? null : batteryLevel,
                SignalStrength = lastMessageCached.SignalStrength == signalStrength ? null : signalStrength,
                Placement = lastMessageCached.Placement?.ZoneId != zoneId || 
                            lastMessageCached.Placement?.Position?.X != position?.X || 
                            lastMessageCached.Placement?.Position?.Y != position?.Y || 
                            lastMessageCached.Placement?.Position?.Z != position?.Z ? 
                    new Placement
                    {
                        ZoneId = zoneId,
                        Position = position == null ? null : new IpsPosition
                        {
                            X = position.X,
                            Z = position.Z,
                            Y = position.Y,
                        }
                    } 
                    : null,
        
                LocalIp = lastMessageCached.LocalIp != localIp ? localIp : null,
                FirmwareVersion = lastMessageCached.FirmwareVersion != firmwareVersion ? firmwareVersion : null
            };

            // Sent once through the caller's client; nothing here queues or retries it.
            await client.SendMessage(new SmuxMessage
            {
                OperationId = OperationContext.OperationId,
                Message = "device_state_changed " + Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(deviceStateChanged))),
            });

            // The device's last known state: the earlier values with this report's fields laid over them.
            LastReportedMessages[deviceId] = new DeviceStateChanged
            {
                BatteryLevel = deviceStateChanged.BatteryLevel ?? lastMessageCached.BatteryLevel,
                SignalStrength = deviceStateChanged.SignalStrength ?? lastMessageCached.SignalStrength,
                Placement = deviceStateChanged.Placement ?? lastMessageCached.Placement,
                LocalIp = deviceStateChanged.LocalIp ?? lastMessageCached.LocalIp,
                FirmwareVersion = deviceStateChanged.FirmwareVersion ?? lastMessageCached.FirmwareVersion
            };
        }

        /// <summary>
        /// Sends the full controller state every time, with no cache or queue, as an anonymous JSON
        /// object after the controller_state_changed prefix.
        /// </summary>
        public static async Task WriteControllerStateChangedAsync(this ISmuxMessageClient client, Guid controllerId, DateTime? lastSeen,
            string localIp, string firmwareVersion)
        {
            await client.SendMessage(new SmuxMessage
            {
                OperationId = OperationContext.OperationId,
                Message =
                    "controller_state_changed " + Convert.ToBase64String(
                        Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                        {
                            Id = controllerId,
                            LastSeen = lastSeen,
                            LocalIp = localIp,
                            FirmwareVersion = firmwareVersion,
                        })))
            });
        }
    }
}
