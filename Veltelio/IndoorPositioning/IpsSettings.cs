/*
 * Holds the positioning engine's settings and builds them from a string-keyed configuration
 * dictionary, turning each entry into a checked, typed value such as an enum, float, integer or
 * TimeSpan. Every parse lambda shares one isValid flag, and after all keys are read a single
 * failure logs a message, breaks into an attached debugger and exits the process with code 1. Some
 * values depend on earlier ones, so the read order matters: Interval feeds the PresenceTime
 * default, and ParallelWorkers bounds ParallelWorker. FromServer and MapToServer copy the settings
 * to and from the web service client type of the same name. The last non-zero index of the
 * probability distribution is worked out on first request and then cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Veltelio.IndoorPositioningSystem.Host.Utils;
using Veltelio.Utils.CommonStd.Strings;
using Veltelio.UnityWebService.Client;
using TrackingForMode = Veltelio.UnityWebService.Client.TrackingForMode;

// ReSharper disable once CheckNamespace
namespace Veltelio.IndoorPositioning
{
    public class IpsSettings
    {
        /// <summary>
        /// Cache for ProbabilityDistributionLastNonZeroIndex. It is null until the first successful
        /// call and is then returned without scanning the array again.
        /// </summary>
        private int? _probabilityDistributionLastNonZeroIndex;

        #region Configuration methods

        /// <summary>
        /// Leaves every property at its default except the three initialized network values below;
        /// FromServer builds through this constructor with an object initializer.
        /// </summary>
        public IpsSettings()
        {
        }
        
        /// <summary>
        /// Reads every key in turn. A bad value does not stop the reading: the lambda clears
        /// isValid and returns a fallback, so later keys are still checked and all errors are
        /// logged in one run.
        /// </summary>
        public IpsSettings(Dictionary<string, string> keys)
        {
            // Captured by every parse lambda below, any of which may set it to false.
            var isValid = true;

            // Accepts "normal" or "0" and "verbose" or "1", ignoring case. With a debugger
            // attached, normal is raised to Verbose. Any other text is an error and falls back to
            // Normal.
            LogLevel = ConfigReadTools.GetConfigString(keys, "LOG_LEVEL", IpsLogLevel.Normal, ss =>
            {
                switch (ss.ToUpperInvariant())
                {
                    case "NORMAL":
                    case "0":
                        if (Debugger.IsAttached)
                        {
                            Logging.LogWarning("Overriding \"normal\" log level from config, because I see a debugger!");
                            return IpsLogLevel.Verbose;
                        }

                        // Reached only when no debugger is attached; control leaves the switch and
                        // returns Normal.
                        break;
                    case "VERBOSE":
                    case "1":
                        return IpsLogLevel.Verbose;
                    default:
                        isValid = false;
                        Logging.LogError("log_level must be normal or verbose");
                        return IpsLogLevel.Normal;
                }

                return IpsLogLevel.Normal;
            }, isOptional: false);


            DebugBelretor = ConfigReadTools.GetConfigString(keys, "DEBUGBELRETOR", false, ss => ss.ToBoolean());
            // "true" and "residence" give Residence, "false" and "off" give Off, and "all" gives
            // Client, all compared without case. Any other text is an error and falls back to
            // Residence.
            StickyRooms = ConfigReadTools.GetConfigString(keys, "STICKYROOMS", StickyMode.Residence, ss =>
            {
                if (string.Equals("true", ss, StringComparison.OrdinalIgnoreCase))
                {
                    return StickyMode.Residence;
                }

                if (string.Equals("false", ss, StringComparison.OrdinalIgnoreCase))
                {
                    return StickyMode.Off;
                }

                if (string.Equals("off", ss, StringComparison.OrdinalIgnoreCase))
                {
                    return StickyMode.Off;
                }

                if (string.Equals("residence", ss, StringComparison.OrdinalIgnoreCase))
                {
                    return StickyMode.Residence;
                }

                if (string.Equals("all", ss, StringComparison.OrdinalIgnoreCase))
                {
                    return StickyMode.Client;
                }

                isValid = false;
                Logging.LogError("STICKYROOMS must be residence, all or off, or empty (residence)");

                return StickyMode.Residence;
            }, isOptional: false);

            // "true" and "all" give All, "enter" gives Enter, "exit" gives Exit, and "off",
            // "false" or blank text such as "  " give Off. Anything else is an error.
            WhereAmI = ConfigReadTools.GetConfigString(keys, "WHEREAMI", InOut.Off, ss =>
            {
                if (string.Equals("true", ss, StringComparison.OrdinalIgnoreCase))
                {
                    return InOut.All;
                }

                if (string.Equals("all", ss, StringComparison.OrdinalIgnoreCase))
                {
                    return InOut.All;
                }

                if (string.Equals("enter", ss, StringComparison.OrdinalIgnoreCase))
                {
                    return InOut.Enter;
                }

                if (string.Equals("exit", ss, StringComparison.OrdinalIgnoreCase))
                {
                    return InOut.Exit;
                }

                if (string.Equals("off", ss, StringComparison.OrdinalIgnoreCase))
                {
                    return InOut.Off;
                }

                if (string.Equals("false", ss, StringComparison.OrdinalIgnoreCase))
                {
                    return InOut.Off;
                }

                if (string.IsNullOrWhiteSpace(ss))
                {
                    return InOut.Off;
                }

                isValid = false;
                Logging.LogError("WHEREAMI must be all, enter, exit  or off");

                return InOut.Off;
            }, false);

            // The null-conditional ToLower lets a null string reach the case null branch instead
            // of throwing.
            AutomaticPresence = ConfigReadTools.GetConfigString(keys, "AUTOPRESENCE", AutomaticPresenceFlag.Off, ss =>
            {
                switch (ss?.ToLower())
                {
                    // "true" and "onalarms" give OnAlarms, and "false", "off", empty and null give
                    // Off. "onpresence" and "all" also return OnAlarms. Unknown text is an error
                    // and returns 0, the enum's zero value.
                    case "true":
                    case "onalarms":
                        return AutomaticPresenceFlag.OnAlarms;
                    case "false":
                    case "off":
                    case "":
                    case null:
                        return AutomaticPresenceFlag.Off;
                    case "onpresence":
                    case "all":
                        return AutomaticPresenceFlag.OnAlarms;
                }

                isValid = false;
                Logging.LogError("AUTOPRESENCE must be OnAlarms, OnPresence, All or Off, or empty (Off)");
                return 0;
            }, isOptional: false);

            UseTriggerZoneOutputToLocalPatientSignalLogic = ConfigReadTools.GetConfigString(keys, "TRIGGER_ZONE_OUTPUT", true, ss => ss.ToBoolean());

            // KEEP_PRESENCE_ON_ALARM
            var keepPresenceOnAlarm = ConfigReadTools.GetConfigString(keys, "KEEP_PRESENCE_ON_ALARM", true, ss => ss.ToBoolean());
            // This runs after AUTOPRESENCE, so OnAlarms is ORed into whatever that key produced.
            // When this setting reads true, OnAlarms is set even if AUTOPRESENCE gave Off.
            if (keepPresenceOnAlarm)
            {
                AutomaticPresence |= AutomaticPresenceFlag.OnAlarms;
            }

            BelretorHostname = ConfigReadTools.GetConfigString(keys, "BELRETOR_HOSTNAME", "localhost");
            BelretorKey = ConfigReadTools.GetConfigString(keys, "BELRETOR_KEY", "default");

            // The fallback string holds 13 comma-separated weights, so its indices run from 0 to
            // 12.
            var probabilityDistributionString =
                ConfigReadTools.GetConfigString(keys, "PROBABILITY_DISTRIBUTION", "1, 2, 3, 4, 5, 6, 10, 15, 26, 22, 3, 2, 1");
            // Each trimmed piece becomes a nullable float; the check below treats a null or
            // negative entry as an error.
            var floatList = probabilityDistributionString.SplitNoEmpty(',')
                .Select(v => v.Trim().ToNullFloat())
                .ToList();

            // Zero weights are allowed, and ProbabilityDistributionLastNonZeroIndex depends on
            // that to skip trailing zeros. On error the array stays unassigned, and the process
            // then exits at the end of the constructor.
            if (floatList.Any(v => !v.HasValue || v.Value < 0))
            {
                isValid = false;
                Logging.LogError(
                    "Invalid probability distribution column. Must be a positive number (decimal separator = decimal dot, not comma).");
            }
            else
            {
                ProbabilityDistribution = floatList.Select(v => (double)v.Value).ToArray();
            }

            // When the distribution key is present, the distance index comes from its own key. A
            // value that doesn't parse as an integer leaves the property at its default of 0.
            if (keys.ContainsKey("PROBABILITY_DISTRIBUTION"))
            {
                var distanceIndex = ConfigReadTools.GetConfigString(keys, "PROBABILITY_DISTRIBUTION_DISTANCE_INDEX", ref isValid).ToNullInt();
                if (distanceIndex != null)
                {
                    ProbabilityDistributionDistanceIndex = distanceIndex.Value;
                }
            }
            else
            {
                // Without the distribution key, the index is fixed at 9.
                Logging.LogWarning("Missing probability_distribution_distance_index. Defaulting to 9.");
                ProbabilityDistributionDistanceIndex = 9;
            }

            // The index must address an element of the parsed list. With 13 weights, 0 to 12 pass
            // and 13 fails.
            if (ProbabilityDistributionDistanceIndex < 0 ||
                ProbabilityDistributionDistanceIndex >= floatList.Count)
            {
                Logging.LogError($"PROBABILITY_DISTRIBUTION_DISTANCE_INDEX out of range ({ProbabilityDistributionDistanceIndex}). Help?");
                isValid = false;
            }

            // The value must be zero or negative, such as -80. A positive or unparsable value is
            // an error.
            MultilaterationMinSignal = ConfigReadTools.GetConfigString(keys, "MULTILATERATION_MIN_SIGNAL", -80.0f, ss =>
            {
                var config = ss.ToNullFloat();
                if (config != null && config <= 0)
                {
                    return config.Value;
                }

                isValid = false;
                Logging.LogError("multilateration_min_signal must be a negative number");

                return 0;
            }, false);

            
            // Negative values are rejected. Values above 2.0 are kept but logged as a warning.
            Precision = ConfigReadTools.GetConfigString(keys, "PRECISION", 0.5f, ss =>
            {
                var config = ss.ToNullFloat();
                if (config != null && config >= 0)
                {
                    if (config > 2.0f)
                    {
                        Logging.LogWarning("precision is probably wrong");
                    }

                    return config.Value;
                }

                isValid = false;
                Logging.LogError("precision must be a positive number (decimal separator = decimal dot, not comma)");

                return 0;
            }, false);

            // Read as whole seconds, so "30" becomes 30 s. Zero is accepted, and anything above 60
            // only warns.
            Interval = ConfigReadTools.GetConfigString(keys, "INTERVAL", TimeSpan.FromSeconds(5), ss =>
            {
                var config = ss.ToNullInt();
                if (config != null && config >= 0)
                {
                    if (config > 60)
                    {
                        Logging.LogWarning("interval is probably wrong");
                    }
                    return TimeSpan.FromSeconds(config.Value);
                }

                isValid = false;
                Logging.LogError("interval must be a positive integer (non-decimal)");

                return TimeSpan.Zero;
            }, false);

            // Same rules as INTERVAL, but the warning starts above 20 seconds.
            TimeFrame = ConfigReadTools.GetConfigString(keys, "TIME_FRAME", TimeSpan.FromSeconds(10), ss =>
            {
                var config = ss.ToNullInt();
                if (config != null && config >= 0)
                {
                    if (config > 20)
                    {
                        Logging.LogWarning("time_frame is probably wrong");
                    }

                    return TimeSpan.FromSeconds(config.Value);
                }

                isValid = false;
                Logging.LogError("time_frame must be a positive integer (non-decimal)");

                return TimeSpan.Zero;
            }, false);

            // Both bounds are exclusive, so 0 and 1 are rejected and 0.9 is accepted.
            LinearFilterFactor = ConfigReadTools.GetConfigString(keys, "LINEAR_FILTER_FACTOR", 0.90f, ss =>
            {
                var config = ss.ToNullFloat();
                if (config != null && 0 < config && config < 1)
                {
                    return config.Value;
                }

                isValid = false;
                Logging.LogError("linear_filter_factor " + ss +
                                 " must be a positive number 0 < n < 1 (decimal separator = decimal dot, not comma)");

                return 0;
            }, false);

            // Either of two key names can supply this value. Zero is allowed and negatives are
            // rejected.
            WallBuffer = ConfigReadTools.GetConfigString(keys, new[] { "WALL_BUFFER", "SINGLE_ZONE_SINGLE_BEACON_THRESHOLD" }, 0.25f,
                ss =>
                {
                    var config = ss.ToNullFloat();
                    if (config != null && config >= 0)
                    {
                        return config.Value;
                    }

                    isValid = false;
                    Logging.LogError("wall_buffer must be a positive number (decimal separator = decimal dot, not comma)");

                    return 0;
                });
            // The sign of the input is dropped and the result is never positive: "75" and "-75"
            // both give -75, and "0" gives 0.
            PresenceThreshold = ConfigReadTools.GetConfigString(keys, "PRESENCE_THRESHOLD", -75, ss =>
            {
                var config = ss.ToNullInt();
                if (config != null)
                {
                    return -Math.Abs(config.Value);
                }

                isValid = false;
                Logging.LogError("presence_threshold must be an integer");

                return 0;
            }, isOptional: false);

            // Not stored on the object; it only sets the PresenceTime default below. Zero is
            // allowed.
            var presenceCount = ConfigReadTools.GetConfigString(keys, "PRESENCE_COUNT", 3, ss =>
            {
                var config = ss.ToNullInt();
                if (config != null && config >= 0)
                {
                    return config.Value;
                }

                isValid = false;
                Logging.LogError("presence_count must be a positive number");

                return 0;
            }, isOptional: true);
            // The default is PRESENCE_COUNT intervals: with a count of 3 and a 5 s Interval, that
            // is 15 s. Interval must already be assigned above for this to hold.
            PresenceTime = ConfigReadTools.GetConfigString(keys, "PRESENCE_TIME",
                TimeSpan.FromSeconds(presenceCount * Interval.TotalSeconds), ss =>
                {
                    var config = ss.ToNullInt();
                    if (config != null && config >= 0)
                    {
                        return TimeSpan.FromSeconds(config.Value);
                    }

                    isValid = false;
                    Logging.LogError("presence_time must be a positive number");

                    return TimeSpan.Zero;
                }, false);

            // Either of two key names can supply this flag.
            StayWithStrongestSignal = ConfigReadTools.GetConfigString(keys, new[] { "STAY_WITH_STRONGEST_SIGNAL", "PRIORITIZE_SINGLE_ZONE_SINGLE_BEACON_ZONE_SIGNAL" }, true, ss => ss.ToBoolean());

            // Must be at least 1.
            ParallelWorkers = ConfigReadTools.GetConfigString(keys, "PARALLEL_WORKERS", 1, ss =>
            {
                var config = ss.ToNullInt();
                if (config != null && config > 0)
                {
                    return config.Value;
                }

                isValid = false;
                Logging.LogError("parallel_workers must be a positive integer 0 < n (non-decimal)");

                return 0;
            }, false);

            // Must come after ParallelWorkers because the bound uses it. With 4 workers, the valid
            // values are 0 to 3.
            ParallelWorker = ConfigReadTools.GetConfigString(keys, "PARALLEL_WORKER", 0, ss =>
            {
                var config = ss.ToNullInt();
                if (config != null && config >= 0 && config < ParallelWorkers)
                {
                    return config.Value;
                }

                isValid = false;
                Logging.LogError(
                    "parallel_worker must be a non-negative integer 0 <= n < parallel_workers (non-decimal)");

                return 0;
            }, false);

            SkipCertificateValidation = ConfigReadTools.GetConfigString(keys, "INVALID_CERT", false, ss => ss.ToBoolean());

            // Must be greater than 0, so "0" is rejected.
            FloorStickyness = ConfigReadTools.GetConfigString(keys,"FLOOR_STICKYNESS", 2, ss =>
            {
                var config = ss.ToNullInt();
                if(config != null && config > 0)
                {
                    return config.Value;
                }

                isValid = false;
                Logging.LogError("floor_stickyness must be a non-negative integer");
                   
                return 0;
            }, false);

            // Any integer is accepted, negative ones included.
            DoorcontrolThresholdModification1039 = ConfigReadTools.GetConfigString(keys, "DOORCONTROL_THRESHOLD_MODIFICATION_1039", 0, ss =>
            {
                var config = ss.ToNullInt();
                if (config != null)
                {
                    return config.Value;
                }

                isValid = false;
                Logging.LogError("ERROR: DOORCONTROL_THRESHOLD_MODIFICATION_1039 must be a real number");

                return 0;
            }, false);

            // Zero is allowed; negative values are rejected.
            FloorSignalWeight = ConfigReadTools.GetConfigString(keys, "FLOOR_SIGNAL_WEIGHT", 1.0f, ss =>
            {
                var config = ss.ToNullFloat();
                if(config != null && config >= 0)
                {
                    return config.Value;
                }

                isValid = false;
                Logging.LogError("ERROR: floor_signal_weight must be a non-negative, real number");
                   
                return 0;
            }, false);

            // The fallback passed here is a new random GUID string, so it differs every time this
            // constructor runs.
            TelnetPassword = ConfigReadTools.GetConfigString(keys, "TELNET_PASSWORD", Guid.NewGuid().ToString());

            // Stored upper-case, so "aa:bb" becomes "AA:BB". The fallback is null.
            MalfunctionTrackerMac = ConfigReadTools.GetConfigString(keys, "MALFUNCTION_TRACKER_MAC", null, mac => mac.ToUpperInvariant());

            // Where the receivers' discovery broadcast and the controllers' announcements go; runs on one
            // machine point them at it (127.0.0.1).
            ClimaxBroadcastAddress = ConfigReadTools.GetConfigString(keys, "CLIMAX_BROADCAST_ADDRESS", "255.255.255.255");
            // The controller port below is parsed with int.Parse, which throws FormatException on
            // non-numeric text instead of clearing isValid.
            DiscoveryGroup = ConfigReadTools.GetConfigString(keys, "DISCOVERY_GROUP", "224.0.25.230");
            // The Smux port of a discovered controller.
            ControllerPort = ConfigReadTools.GetConfigString(keys, "CONTROLLER_PORT", 7075, ss => int.Parse(ss));

            // The decision waits until every key has been read. On failure, Debugger.Break stops
            // in an attached debugger before Environment.Exit(1) ends the process, so an invalid
            // configuration never yields an object.
            if (isValid)
                Logging.Log("Successfully parsed configuration file");
            else
            {
                Logging.Log("Could not parse the configuration file. This program will now terminate.");
                Debugger.Break();
                Environment.Exit(1);
            }
        }

        #endregion Configuration functions


        #region IpsSettings properties

        /// <summary>
        /// Filled from BELRETOR_HOSTNAME and BELRETOR_KEY by the config constructor, or copied in
        /// FromServer.
        /// </summary>
        public string BelretorHostname { get; set; }
        public string BelretorKey { get; set; }

        // This is used to filter beacons far away prior to trilateration to avoid NaN
        public double MultilaterationMinSignal { get; set; }

        //Config parameters for sensitivity slider
        public int WanderingSensitivityThresholdOffset { get; set; }
        /// <summary>
        /// Neither sensitivity offset is read by the config constructor; only FromServer fills
        /// them.
        /// </summary>
        public int PresenceSensitivityThresholdOffset { get; set; }

        /// <summary>
        /// Parsed from PROBABILITY_DISTRIBUTION with every entry zero or positive. It stays null
        /// when that list fails validation.
        /// </summary>
        public double[] ProbabilityDistribution { get; set; }

        /// <summary>
        /// Index of ProbabilityDistribution that represents on average distance of this beacon.
        /// Used to convert from historical distance to tx_power using current ProbabilityDistribution
        /// </summary>
        public int ProbabilityDistributionDistanceIndex { get; set; }

        /// <summary>
        /// Needed for backwards compatibility. It presumes that last element of ProbabilityDistribution equals 0 (!)
        /// </summary>
        public int ProbabilityDistributionLastNonZeroIndex()
        {
            // The first call scans the array; later calls return the cached index.
            if (!_probabilityDistributionLastNonZeroIndex.HasValue)
            {
                // Scans from the end, so [1, 2, 3, 0, 0] gives 2. The default 13-value list ends
                // in 1 and gives 12.
                for (var i = ProbabilityDistribution.Length - 1; 0 <= i; i--)
                {
                    if (ProbabilityDistribution[i] != 0)
                    {
                        _probabilityDistributionLastNonZeroIndex = i;
                        return _probabilityDistributionLastNonZeroIndex.Value;
                    }
                }
            }
            else
            {
                return _probabilityDistributionLastNonZeroIndex.Value;
            }

            // Reached only when no element is non-zero, such as an empty or all-zero array.
            // Nothing is cached then, so the next call scans again. A null array throws
            // NullReferenceException at Length instead.
            throw new Exception("Could not determine ProbabilityDistributionLastNonZeroIndex from Configuration ProbabilityDistribution, verify ProbabilityDistribution is correct...");
        }

        /// <summary>
        /// Distance interval that we will look through the probability distribution
        /// </summary>
        public double Precision { get; set; }

        /// <summary>
        /// Frequency between generations of RssiStore data (ie running a new multilateration input calculation)
        /// <remarks>Distinctly different from how often we multilaterate DeviceData</remarks>
        /// </summary>
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// How far back in time do we look at incoming beacon data for multilateration (I think that is how it is used)
        /// Used to filter incoming beacon data when generating multilateration input.
        /// <remarks>
        /// If PulseGuard is receiving data from an iBeacon every 3 seconds, and TimeFrame is set to 10 seconds, we will
        /// have 10 / 3 = 3.3 -> 3 samples (and on average 1.5), remaining data discarded
        /// </remarks>
        /// </summary>
        public TimeSpan TimeFrame { get; set; }

        /// <summary>
        /// Power of noise reduction on a DeviceData basis
        /// <remarks>
        /// lowerbound =
        /// 0: Only "new" signal considered (signal becomes immediately determined from beacon data)
        /// 1: Infinitely averaged
        /// </remarks>
        /// </summary>
        public double LinearFilterFactor { get; set; }

        /// <summary>
        /// Read from WALL_BUFFER or its alternate key name; never negative after parsing.
        /// </summary>
        public double WallBuffer { get; set; }
        public bool StayWithStrongestSignal { get; set; }

        /// <summary>
        /// ParallelWorkers is at least 1, and ParallelWorker is this instance's index, from 0 to
        /// ParallelWorkers minus 1.
        /// </summary>
        public int ParallelWorkers { get; set; }
        public int ParallelWorker { get; set; }

        /// <summary>
        /// Parsed from INVALID_CERT as a boolean.
        /// </summary>
        public bool SkipCertificateValidation { get; set; }

        public string TelnetPassword { get; set; }
        public string MalfunctionTrackerMac { get; set; }
        /// <summary>
        /// These initializers supply the values for the parameterless constructor and for
        /// FromServer, which does not copy these three.
        /// </summary>
        public string ClimaxBroadcastAddress { get; set; } = "255.255.255.255";
        public string DiscoveryGroup { get; set; } = "224.0.25.230";
        public int ControllerPort { get; set; } = 7075;

        // Adding floor stickyness attributes
        public int FloorStickyness { get; set; }
        public double FloorSignalWeight { get; set; }
        public int DoorcontrolThresholdModification1039 { get; set; }

        public bool DebugBelretor { get; set; }

        /// <summary>
        /// Parsed from WHEREAMI.
        /// </summary>
        public InOut WhereAmI { get; set; }

        /// <summary>
        /// Never positive after parsing, since the sign of the input is dropped.
        /// </summary>
        public int PresenceThreshold { get; set; }
        public TimeSpan PresenceTime { get; set; }
        /// <summary>
        /// Flags value, possibly with OnAlarms ORed in by KEEP_PRESENCE_ON_ALARM.
        /// </summary>
        public AutomaticPresenceFlag AutomaticPresence { get; set; }
        public bool UseTriggerZoneOutputToLocalPatientSignalLogic { get; set; }

        public StickyMode StickyRooms { get; set; }

        /// <summary>
        /// In the config constructor, Normal becomes Verbose whenever a debugger is attached.
        /// </summary>
        public IpsLogLevel LogLevel { get; set; }

        #endregion

        #region Server prarameters

        /// <summary>
        /// Only FromServer sets this; the config constructor leaves the enum default.
        /// </summary>
        public TrackingForMode TrackPositionFor { get; set; }

        /// <summary>
        /// Copies the server fields one by one without validation. The broadcast address, discovery
        /// group and controller port are not copied and keep their initializer defaults. ToArray
        /// builds a new array, so later changes to the server list don't reach it. The
        /// last-non-zero cache starts empty, and a null server distribution makes ToArray throw
        /// ArgumentNullException.
        /// </summary>
        public static IpsSettings FromServer(Veltelio.UnityWebService.Client.IpsSettings s)
        {
            return new IpsSettings
            {
                ParallelWorker = s.ParallelWorker,
                BelretorHostname = s.BelretorHostname,
                BelretorKey = s.BelretorKey,
                PresenceThreshold = s.PresenceThreshold,
                WhereAmI = s.WhereAmI,
                Precision = s.Precision,
                ProbabilityDistributionDistanceIndex = s.ProbabilityDistributionDistanceIndex,
                MultilaterationMinSignal = s.MultilaterationMinSignal,
                PresenceTime = s.PresenceTime,
                LinearFilterFactor = s.LinearFilterFactor,
                WallBuffer = s.WallBuffer,
                FloorStickyness = s.FloorStickyness,
                DoorcontrolThresholdModification1039 = s.DoorcontrolThresholdModification1039,
                TelnetPassword = s.TelnetPassword,
                LogLevel = s.LogLevel,
                FloorSignalWeight = s.FloorSignalWeight,
                StickyRooms = s.StickyRooms,
                Interval = s.Interval,
                ProbabilityDistribution = s.ProbabilityDistribution.ToArray(),
                TimeFrame = s.TimeFrame,
                UseTriggerZoneOutputToLocalPatientSignalLogic = s.UseTriggerZoneOutputToLocalPatientSignalLogic,
                AutomaticPresence = s.AutomaticPresence,
                DebugBelretor = s.DebugBelretor,
                MalfunctionTrackerMac = s.MalfunctionTrackerMac,
                ParallelWorkers = s.ParallelWorkers,
                SkipCertificateValidation = s.SkipCertificateValidation,
                StayWithStrongestSignal = s.StayWithStrongestSignal,
                WanderingSensitivityThresholdOffset = s.WanderingSensitivityThresholdOffset,
                PresenceSensitivityThresholdOffset = s.PresenceSensitivityThresholdOffset,
                TrackPositionFor = s.TrackPositionFor
            };
        }

        /// <summary>
        /// Reverses FromServer over the same fields, again leaving out the three network values.
        /// ToList builds a new list from the array, and it throws ArgumentNullException if
        /// ProbabilityDistribution is null.
        /// </summary>
        public Veltelio.UnityWebService.Client.IpsSettings MapToServer()
        {
            return new Veltelio.UnityWebService.Client.IpsSettings
            {
                ParallelWorker = ParallelWorker,
                BelretorHostname = BelretorHostname,
                BelretorKey = BelretorKey,
                PresenceThreshold = PresenceThreshold,
                WhereAmI = WhereAmI,
                Precision = Precision,
                ProbabilityDistributionDistanceIndex = ProbabilityDistributionDistanceIndex,
                MultilaterationMinSignal = MultilaterationMinSignal,
                PresenceTime = PresenceTime,
                LinearFilterFactor = LinearFilterFactor,
                WallBuffer = WallBuffer,
                FloorStickyness = FloorStickyness,
                DoorcontrolThresholdModification1039 = DoorcontrolThresholdModification1039,
                TelnetPassword = TelnetPassword,
                LogLevel = LogLevel,
                FloorSignalWeight = FloorSignalWeight,
                StickyRooms = StickyRooms,
                Interval = Interval,
                ProbabilityDistribution = ProbabilityDistribution.ToList(),
                TimeFrame = TimeFrame,
                UseTriggerZoneOutputToLocalPatientSignalLogic = UseTriggerZoneOutputToLocalPatientSignalLogic,
                AutomaticPresence = AutomaticPresence,
                DebugBelretor = DebugBelretor,
                MalfunctionTrackerMac = MalfunctionTrackerMac,
                ParallelWorkers = ParallelWorkers,
                SkipCertificateValidation = SkipCertificateValidation,
                StayWithStrongestSignal = StayWithStrongestSignal,
                WanderingSensitivityThresholdOffset = WanderingSensitivityThresholdOffset,
                PresenceSensitivityThresholdOffset = PresenceSensitivityThresholdOffset,
                TrackPositionFor = TrackPositionFor
            };
        }

        #endregion
    }
}
