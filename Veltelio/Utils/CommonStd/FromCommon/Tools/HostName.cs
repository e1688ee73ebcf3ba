using Veltelio.Utils.CommonStd.Strings;
using System.Net.NetworkInformation;
using System.Net;

namespace Veltelio.Utils.CommonStd.FromCommon.Tools
{
    public static class HostName
    {
        public static readonly string FQDN;
        public static readonly string Name;

        static HostName()
        {
            // Resolved first so a value exists if the IP properties call below throws.
            FQDN = Dns.GetHostEntry("LocalHost").HostName;
            try
            {
                var ipProperties = IPGlobalProperties.GetIPGlobalProperties();
                // An empty domain leaves a trailing dot, which is trimmed next.
                FQDN = ipProperties.HostName + "." + ipProperties.DomainName;
            }
            catch
            {
                // ignore
            }
            // Trimming removes the dot left by an empty host or domain part, for example "web01."
            // becomes "web01".
            FQDN = FQDN.Trim('.').ToLowerInvariant();

            Name = FQDN;
            if (Name.Contains(".")) //We know it was a valid host name, and contained a ., so this always should work, but just to be safe just in case the com object ever gives back something like "fred"
            {
                // Name is the first label only, for example "web01.corp.local" gives "web01".
                Name = Name.Substring(0, Name.OrdIndexOf(".", 0));
            }
        }
    }
}
