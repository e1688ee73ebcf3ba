/*
 * Binds libc's setsockopt so socket options can be set on non-Windows platforms.
 */
using System.Runtime.InteropServices;

namespace Veltelio.SmuxClient.Implementation
{
    public static class LinuxNative
    {
        [DllImport("libc")]
        public static extern unsafe int setsockopt(int sockfd, int level, int optname, void* optval, int optlen);
    }
}
