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

            return assembly.GetName().Version?.ToString();
        }
    }
}
