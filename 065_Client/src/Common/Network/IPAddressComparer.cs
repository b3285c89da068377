using System.Collections.Generic;
using System.Net;

namespace Client.Common.Network
{
    /// <summary>
    /// Orders IP addresses by their numbers: IPv4 before IPv6, then byte by byte. As a comparer it takes
    /// the addresses in their text form.
    /// </summary>
    public class IPAddressComparer : IComparer<string>
    {
        public static int Compare(IPAddress x, IPAddress y)
        {
            byte[] bytes = x.GetAddressBytes();
            byte[] otherBytes = y.GetAddressBytes();
            if (bytes.Length != otherBytes.Length)
            {
                return bytes.Length.CompareTo(otherBytes.Length);
            }

            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] != otherBytes[i])
                {
                    return bytes[i].CompareTo(otherBytes[i]);
                }
            }

            return 0;
        }

        int IComparer<string>.Compare(string x, string y)
        {
            return Compare(IPAddress.Parse(x), IPAddress.Parse(y));
        }
    }
}
