/*
 * P/Invoke binding to libc setsockopt. SetLastError keeps errno readable after a call that returns
 * -1. The option value is passed as a raw pointer whose byte size is option_len.
 */
using System.Runtime.InteropServices;

namespace Veltelio.IndoorPositioningSystem.Host;

public static class Native
{
    [DllImport("libc", SetLastError=true)]
    public static extern unsafe int setsockopt(int socket, int level, int option_name, void* option_value, uint option_len);
}
