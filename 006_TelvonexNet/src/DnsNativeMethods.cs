/*
 * Performs a reverse lookup of an IPv4 address through the Winsock GetNameInfoW call. GetHostName
 * packs the address into a sockaddr_in-shaped struct and passes a buffer sized to the maximum host
 * name length. It requests no service name, and a nonzero return becomes a Win32Exception carrying
 * that code.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace Telvonex.Net
{
    [BestFitMapping(false, ThrowOnUnmappableChar = false)]
    internal static class DnsNativeMethods
    {
        private const int AfInet = 2;
        private const int NiMaxhost = 1025;

        [DllImport("Ws2_32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetNameInfoW(ref Sockaddr sa,
            int salen,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder host,
            int hostlen,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder serv,
            int servlen,
            int flags);

        public static string GetHostName(IPAddress ipAddress)
        {
            var sa = new Sockaddr();
            sa.sin_family = AfInet;

            var byteAddr = ipAddress.GetAddressBytes();
            // The address bytes are already in network order; ToInt32 reads them as-is, so their
            // memory layout matches what the native struct expects.
            sa.sin_addr = BitConverter.ToInt32(byteAddr, 0);

            var host = new StringBuilder(NiMaxhost);
            var result = GetNameInfoW(ref sa,
                Marshal.SizeOf(sa),
                host,
                host.Capacity,
                null,
                0,
                0);

            if (result != 0)
            {
                throw new Win32Exception(result, "Failed to resolve hostname");
            }

            return host.ToString();
        }

        /// <summary>
        /// Mirrors the 16-byte sockaddr_in layout: family, port, a four-byte address and eight
        /// bytes of padding. Marshal.SizeOf of this struct gives the length passed as salen.
        /// </summary>
        private struct Sockaddr
        {
            public ushort sin_family;
            public ushort sin_port;
            public int sin_addr; //ip
            public long sin_zero;
        }
    }
}
