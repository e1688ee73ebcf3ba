/*
 * Turns on TCP keepalive for a socket and tunes how soon and how often probes are sent. It uses
 * the Windows IOControl path on Windows and libc setsockopt elsewhere.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Veltelio.SmuxClient.Implementation
{
    public static class Native
    {
        public static void SetAggressiveKeepAlive(Socket socket)
        {
            // Defaults: first probe after 10000 ms idle, then one every 20000 ms.
            SetAggressiveKeepAlive(socket, 10000, 20000);
        }

        public static void SetAggressiveKeepAlive(Socket socket, uint time, uint interval)
        {
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
            SetKeepAlive(socket, true, time, interval);
        }


        unsafe private static void SetKeepAlive(Socket s, bool on, uint time, uint interval)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Marshal.SizeOf of a uint is 4, so the buffer is 12 bytes: the on flag at offset
                // 0, the time in milliseconds at 4 and the interval at 8.
                int size = Marshal.SizeOf(0U);
                var keepAlive = new byte[size * 3];

                // Pack the byte array:
                // Turn keepalive on
                Buffer.BlockCopy(BitConverter.GetBytes(on ? (uint)1 : 0), 0, keepAlive, 0, size);
                // Set keepalive time
                Buffer.BlockCopy(BitConverter.GetBytes(time), 0, keepAlive, size, size);
                // Set keepalive interval
                Buffer.BlockCopy(BitConverter.GetBytes(interval), 0, keepAlive, size * 2, size);

                s.IOControl(IOControlCode.KeepAliveValues, keepAlive, null);
            }
            else
            {
                // Linux takes the values in seconds, passed by pointer
                int keepIdle = Math.Max(1, (int) (time / 1000));
                // Whole seconds, at least 1. The defaults give 10 s idle and a 20 s interval,
                // while 500 ms would round down to 0 and become 1.
                int keepInterval = Math.Max(1, (int) (interval / 1000));
                // Number of unanswered probes before the connection is dropped; fixed rather than
                // taken from the arguments.
                int keepCount = 10;

                LinuxNative.setsockopt((int) s.Handle, 
                    6, // IPPROTO_TCP
                    4, // TCP_KEEPIDLE
                    &keepIdle, sizeof(int));
                
                LinuxNative.setsockopt((int) s.Handle,
                    6, // IPPROTO_TCP
                    5, // TCP_KEEPINTVL
                    &keepInterval, sizeof(int));
                
                LinuxNative.setsockopt((int) s.Handle, 
                    6, // IPPROTO_TCP
                    6, // TCP_KEEPCNT
                    &keepCount, sizeof(int));
            }
        }
    }
}
