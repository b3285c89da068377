/*
 * Performs an IPv4 reverse name lookup by calling the Windows Winsock GetNameInfoW function
 * directly with a hand-built sockaddr_in structure.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;

namespace Telvonex.Net.Dns.Private
{
    [BestFitMapping(false, ThrowOnUnmappableChar = false)]
    internal static class NativeMethods
    {
        private const int AfInet = 2;
        private const int NiMaxhost = 1025;

        [DllImport("Ws2_32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int GetNameInfoW([In] ref Sockaddr sa, int salen, [Out] char[] host, int hostlen, [Out] char[] serv, int servlen, int flags);

        public static string GetHostName(IPAddress ipAddress) {
            var sockaddr = new Sockaddr();

            sockaddr.sin_family = AfInet;
            var ipBytes = ipAddress.GetAddressBytes();
            // GetAddressBytes returns bytes in network order, and copying them into the int
            // unchanged keeps that order in memory, as sin_addr expects; callers must pass an IPv4
            // address, since only four bytes are read.
            sockaddr.sin_addr = BitConverter.ToInt32(ipBytes, 0);

            var hostBuilder = new char[NiMaxhost];
            // Passing no service buffer and zero flags requests only the host name; a non-zero
            // return is the Winsock error code.
            var result = GetNameInfoW(ref sockaddr, Marshal.SizeOf(sockaddr), hostBuilder, hostBuilder.Length, null, 0, 0);
            if (result != 0)
            {
                throw new Win32Exception(result, "Failed to resolve hostname");
            }

            // The native call writes a null-terminated string, and only the text before the first
            // terminator is returned.
            return new string(hostBuilder, 0, Array.IndexOf(hostBuilder, '\0'));
        }

        /// <summary>
        /// Mirrors the 16-byte sockaddr_in layout: a 2-byte family, a 2-byte port, a 4-byte address
        /// and 8 bytes of padding.
        /// </summary>
        private struct Sockaddr
        {
            public ushort sin_family;
            public ushort sin_port;
            public int sin_addr;
            public long sin_zero;
        }
    }
}
