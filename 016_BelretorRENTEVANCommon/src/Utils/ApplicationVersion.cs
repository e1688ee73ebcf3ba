using System.Diagnostics;
using System.Reflection;

namespace Belretor.RENTEVAN.Common.Utils
{
    public static class ApplicationVersion
    {
        /// <summary>
        /// The informational (product) version of the assembly, else its assembly version.
        /// </summary>
        public static string GetProductVersion(Assembly assembly)
        {
            var informational = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
            if (!string.IsNullOrEmpty(informational))
                return informational;

            if (!string.IsNullOrEmpty(assembly.Location))
            {
                var productVersion = FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
                if (!string.IsNullOrEmpty(productVersion))
                    return productVersion;
            }

            return assembly.GetName().Version?.ToString();
        }
    }
}
