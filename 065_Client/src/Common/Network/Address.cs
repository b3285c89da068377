using System;
using System.Net;

namespace Client.Common.Network
{
    /// <summary>
    /// A device address as shown in the lists: an IP address or a host name. IP addresses sort before host
    /// names, IP addresses by their numbers, host names alphabetically.
    /// </summary>
    public class Address : IComparable
    {
        public Address(string address)
        {
            if (IPAddress.TryParse(address, out IPAddress ipAddress))
            {
                IPAddress = ipAddress;
            }
            else
            {
                HostName = address;
            }
        }

        public IPAddress IPAddress { get; }

        public string HostName { get; }

        public virtual int CompareTo(object obj)
        {
            if (!(obj is Address other))
            {
                return 1;
            }

            if (IPAddress != null && other.IPAddress != null)
            {
                byte[] bytes = IPAddress.GetAddressBytes();
                byte[] otherBytes = other.IPAddress.GetAddressBytes();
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

            if (IPAddress != null)
            {
                return -1;
            }

            if (other.IPAddress != null)
            {
                return 1;
            }

            return string.Compare(HostName, other.HostName, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is Address && CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            return ToString()?.ToUpperInvariant().GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return HostName ?? IPAddress?.ToString();
        }
    }
}
