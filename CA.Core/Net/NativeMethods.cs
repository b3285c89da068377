using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

namespace CA.Core.Net
{
    /// <summary>Address resolution (ARP) of the operating system.</summary>
    public static class NativeMethods
    {
        private const int ErrorNotFound = 1168;

        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        private static extern int SendARP(int destIp, int srcIp, byte[] macAddress, ref int physicalAddressLength);

        /// <summary>
        /// Finds the hardware address of an IPv4 host on the local network (SendARP's contract:
        /// 0 on success, macAddress filled and length set to the bytes written). Off Windows the
        /// kernel's ARP table (/proc/net/arp) is read; no entry gives ERROR_NOT_FOUND.
        /// </summary>
        public static int GetMacAddress(int destIp, int srcIp, byte[] macAddress, ref int physicalAddressLength)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return SendARP(destIp, srcIp, macAddress, ref physicalAddressLength);
            }

            var address = new IPAddress(BitConverter.GetBytes(destIp)).ToString();
            if (!File.Exists("/proc/net/arp"))
            {
                return ErrorNotFound;
            }

            foreach (var line in File.ReadAllLines("/proc/net/arp"))
            {
                var columns = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (columns.Length < 4 || columns[0] != address || columns[3] == "00:00:00:00:00:00")
                {
                    continue;
                }

                var bytes = columns[3].Split(':');
                var count = Math.Min(Math.Min(bytes.Length, macAddress.Length), physicalAddressLength);
                for (var i = 0; i < count; i++)
                {
                    macAddress[i] = byte.Parse(bytes[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                }

                physicalAddressLength = count;
                return 0;
            }

            return ErrorNotFound;
        }
    }
}
