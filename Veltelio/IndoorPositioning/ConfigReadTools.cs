/*
 * Reads settings from a string-to-string config map and treats a missing, empty or whitespace-only
 * value as absent. Required reads log an error and clear the caller's isValid flag, so several
 * keys can be checked before the caller rejects the config. Optional reads log a warning and
 * return a fallback instead. The generic overloads pass the raw text through a transform, which
 * runs only when a value is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veltelio.IndoorPositioningSystem.Host.Utils;

namespace Veltelio.IndoorPositioning
{
    internal static class ConfigReadTools
    {
        public static string GetConfigString(IReadOnlyDictionary<string, string> keys, string key, ref bool isValid)
        {
            // isValid is only ever cleared here, never set to true, so the caller starts it as
            // true and passes the same flag to every required read.
            if (keys.TryGetValue(key, out string? value) && !string.IsNullOrWhiteSpace(value)) return value;

            Logging.LogError($"Config is missing parameter {key}", default);

            isValid = false;
            return null;
        }

        public static T GetConfigString<T>(IReadOnlyDictionary<string, string> keys, string key, ref bool isValid, Func<string, T> transform)
        {
            if (keys.TryGetValue(key, out string? value) && !string.IsNullOrWhiteSpace(value)) return transform(value);

            Logging.LogError($"Config is missing parameter {key}", default);
            isValid = false;
            return default;
        }

        public static string GetConfigString(IReadOnlyDictionary<string, string> keys, string key, string defaultValue)
        {
            if (keys.TryGetValue(key, out string? value) && !string.IsNullOrWhiteSpace(value)) return value;

            Logging.LogWarning($"Config is missing parameter {key} - defaulting to {defaultValue}", default);
            return defaultValue;
        }

        /// <summary>
        /// Optional setting with a fallback; isOptional skips the log line, for keys where
        /// absence is normal.
        /// </summary>
        public static T GetConfigString<T>(IReadOnlyDictionary<string, string> keys, string key, T defaultValue, Func<string, T> transform, bool isOptional = false)
        {
            // A transform that throws on bad text propagates to the caller; only an absent value
            // falls back to defaultValue.
            if (keys.TryGetValue(key, out string? value) && !string.IsNullOrWhiteSpace(value)) return transform(value);

            if (!isOptional) Logging.LogWarning($"Config is missing parameter {key} - defaulting to {defaultValue}", default);
            return defaultValue;
        }

        public static T GetConfigString<T>(IReadOnlyDictionary<string, string> keys, IReadOnlyCollection<string> key, T defaultValue, Func<string, T> transform)
        {
            if (keys.TryGetValue(key, out string? value) && !string.IsNullOrWhiteSpace(value)) return transform(value);

            // The warning names just the first key of the collection, even when several were
            // looked up.
            Logging.LogWarning($"Config is missing parameter {key.FirstOrDefault()} - defaulting to {defaultValue}", default);
            return defaultValue;
        }
    }
}
