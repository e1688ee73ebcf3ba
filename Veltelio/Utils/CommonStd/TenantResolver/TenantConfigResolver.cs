/*
 * Searches for Tenant.config in the root path (or the current directory), then in each ancestor
 * directory, then in a fixed fallback directory. It returns the first usable line of the first
 * file found, and null when there is no file or no such line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Veltelio.Utils.CommonStd.TenantResolver {
    public class TenantConfigResolver : ITenantConfigResolver {
        private readonly string _rootPath;

        public TenantConfigResolver(string rootPath) {
            _rootPath = rootPath;
        }

        public string GetHostOverride() {
            return GetTenantConfigFromFileName("Tenant.config", _rootPath);
        }

        private static string GetTenantConfigFromFileName(string fileName, string rootPath) {
            var fileLocation = GetFileLocation(fileName, rootPath);
            if (fileLocation == null)
                return null;

            var fileText = File.ReadAllText(fileLocation);
            // Splitting on both characters leaves an empty piece between CR and LF, and the
            // blank-line test skips it.
            var lines = fileText.Split('\n', '\r');

            // A # preceded by spaces doesn't mark a comment line.
            return lines.FirstOrDefault(v => !string.IsNullOrWhiteSpace(v) && !v.StartsWith("#"))?.Trim();
        }

        private static string[] GetFileLocations(string fileName, string rootPath) {
            var currentDirectory = rootPath ?? Directory.GetCurrentDirectory();
            // Trailing separators are stripped because Directory.GetParent on a path ending in a
            // separator returns that same directory, not its parent.
            while (currentDirectory.EndsWith("/") || currentDirectory.EndsWith("\\"))
                currentDirectory = currentDirectory.Substring(0, currentDirectory.Length - 1);

            var locations = new List<string>{Path.Combine(currentDirectory, fileName)};

            var parent = Directory.GetParent(currentDirectory);
            while (parent != null) {
                locations.Add(Path.Combine(parent.FullName, fileName));
                parent = Directory.GetParent(parent.FullName);
            }

            locations.Add(Path.Combine("C:\\veltelio\\", fileName));

            return locations.ToArray();
        }

        private static string GetFileLocation(string fileName, string rootPath) {
            return GetFileLocations(fileName, rootPath).FirstOrDefault(File.Exists);
        }
    }
}
