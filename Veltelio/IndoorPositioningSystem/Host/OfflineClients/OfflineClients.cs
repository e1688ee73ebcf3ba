/*
 * Wraps an awaited remote call so that each successful result is saved as JSON in a file under
 * Folder, named by the SHA-256 hex of the joined id parameters, and a failed call is answered from
 * that file when it exists. Two static fields are shared by every call and every T. After a
 * fallback, _backOff holds the time, and for 100 seconds later calls do not await their task but
 * go straight to the cache. _outOfSync records that cached data was served, so the next success
 * clears both fields and starts a background rehash of the global project data. With no cache
 * file, the original exception is rethrown.
 */
using Newtonsoft.Json;
using static Veltelio.IndoorPositioning.Logging;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd.Tasks;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Veltelio.IndoorPositioningSystem.Host.OfflineClients
{
    public static class OfflineClients
    {
        public static readonly string Folder = "Data/OfflineAPI";

        /// <summary>
        /// UTC time that opened the current back-off window, or null when calls are awaited
        /// normally.
        /// </summary>
        private static DateTime? _backOff = null;
        private static bool _outOfSync = false;

        public static async Task<T> UseLocalIfError<T>(Task<T> call, params string[] offlineCallIdParams)
        {
            // Example: ("projects", "42") gives "projects&42". ("a", "b") and ("a&b") give the
            // same key and so share one cache file.
            var offlineCallId = string.Join('&', offlineCallIdParams);
            try
            {
                T retval;

                // Example: a fallback at 12:00:00 sets _backOff. A call at 12:01:00 is still
                // inside the 100 s window, so it throws into the catch and reads the cache. A call
                // at 12:01:41 awaits its task again. The caller has already started the task, so
                // backing off only ignores its result.
                if (_backOff == null || _backOff < DateTime.UtcNow - TimeSpan.FromSeconds(100))
                {
                    retval = await call;
                }
                else
                {
                    throw new Exception("Backing off, because of previous error");
                }

                // Runs only on the first success after a fallback. The rehash is not awaited, so
                // this call returns without waiting for it.
                if (_outOfSync)
                {
                    _outOfSync = false;
                    _backOff = null;

                    var modifiedArgs = new ProjectModifiedEventArgs(ProjectData.Global.ProjectModifiedTimestamp);
                    AsyncHelper.RunBackgroundTaskPreserveScope(async () =>
                    {
                        await ProjectData.Global.RehashAsync(modifiedArgs);
                    });
                }

                var fileName = GetCacheFileName(offlineCallId);
                if (!File.Exists(fileName))
                {
                    // The folder is created only when the file is missing, before anything is
                    // written there.
                    Directory.CreateDirectory(Folder);
                    File.Create(fileName).Dispose();
                }

                var jsonString = JsonConvert.SerializeObject(retval);
                File.WriteAllText(fileName, jsonString);
                return retval;
            }
            catch (Exception ex)
            {
                var fileName = GetCacheFileName(offlineCallId);

                if (File.Exists(fileName))
                {
                    // The stored JSON is read back as T, so T must match the type that wrote the
                    // file.
                    var result = JsonConvert.DeserializeObject<T>(File.ReadAllText(fileName));
                    _outOfSync = true;
                    // A new window opens only when none is running or the old one has expired, so
                    // repeated fallbacks inside a window do not extend it.
                    if (_backOff == null || _backOff < DateTime.UtcNow - TimeSpan.FromSeconds(100))
                        _backOff = DateTime.UtcNow;
                    LogWarning.Invoke($"Unity API call returned an exception ({ex.Message}), and we use locally cached response, until fixed. OfflineCallId:{offlineCallId}", IpsLogLevel.Info);
                    return result;
                }
                else
                {
                    LogWarning.Invoke($"Unity API call returned an exception ({ex.Message}), and we don't have a locally cached response. OfflineCallId:{offlineCallId}", IpsLogLevel.Info);
                    // A bare throw keeps the original exception and its stack trace.
                    throw;
                }
            }
        }

        private static string GetCacheFileName(string offlineCallId)
        {
            return $"{Folder}/{GetStringSha256Hash(offlineCallId)}";
        }

        private static string GetStringSha256Hash(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            using (var sha = new SHA256Managed())
            {
                byte[] textData = Encoding.UTF8.GetBytes(text);
                byte[] hash = sha.ComputeHash(textData);
                // BitConverter.ToString gives "AB-CD-…"; removing the dashes leaves 64 uppercase
                // hex characters.
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}
