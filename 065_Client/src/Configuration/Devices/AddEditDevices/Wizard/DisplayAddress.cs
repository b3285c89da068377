/*
 * Address value used to show and sort discovered devices, holding an IP address, an optional host
 * name and a port. Ordering puts IP-only entries before host-named ones, compares within each
 * group, and then breaks ties by port. Equality, the comparison operators and hashing all build on
 * that ordering.
 */
using CA.Core.Net;
using Client.Common.Network;
using System;
using System.Globalization;
using System.Net;

namespace Client.Configuration.Devices.AddEditDevices.Wizard
{
    public class DisplayAddress : IComparable<DisplayAddress>, IComparable
    {
        private const int DefaultPort = 80;
        private readonly IPAddress ipAddress;
        private readonly string hostName;
        private readonly int httpPort;

        public DisplayAddress(IPAddress ipAddress, string hostName, int httpPort, bool useHostNameWhenPossible)
        {
            this.ipAddress = ipAddress;
            this.httpPort = httpPort;
            // The host name is kept only when it is non-blank and preferred; otherwise hostName
            // stays null and every other member falls back to the IP address.
            if (!string.IsNullOrWhiteSpace(hostName) & useHostNameWhenPossible)
            {
                this.hostName = hostName;
            }
        }

        public static bool operator <(DisplayAddress first, DisplayAddress second)
        {
            return Compare(first, second) < 0;
        }

        public static bool operator >(DisplayAddress first, DisplayAddress second)
        {
            return Compare(first, second) > 0;
        }

        public static bool operator ==(DisplayAddress first, DisplayAddress second)
        {
            return object.Equals(first, second);
        }

        public static bool operator !=(DisplayAddress first, DisplayAddress second)
        {
            return !object.Equals(first, second);
        }

        public override string ToString()
        {
            string address = this.hostName ?? this.ipAddress.ToString();
            if (this.httpPort != DefaultPort && !UriHelper.IsUri(address))
            {
                address = string.Format(CultureInfo.CurrentCulture, "{0}:{1}", address, this.httpPort);
            }

            return address;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DisplayAddress);
        }

        public bool Equals(DisplayAddress other)
        {
            // This == goes through object.Equals, which returns false for a non-null other without
            // calling back here, so there is no recursion.
            if (other == null)
            {
                return false;
            }

            return CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            // The hash ignores the port, so addresses differing only by port share a hash.
            if (this.hostName == null)
            {
                return this.ipAddress.GetHashCode();
            }

            return this.hostName.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as DisplayAddress);
        }

        public int CompareTo(DisplayAddress other)
        {
            if (other == null)
            {
                // Any instance sorts after null, matching Compare, which puts null first.
                return 1;
            }

            int comparisonResult = (hostName != null) ? CompareHostNameWith(other) : CompareIpAddressWith(other);
            if (comparisonResult == 0)
            {
                comparisonResult = ComparePorts(other);
            }

            return comparisonResult;
        }

        private static int Compare(DisplayAddress first, DisplayAddress second)
        {
            if (first == null)
            {
                if (second != null)
                {
                    return -1; // first == null, second != null; first < second
                }

                return 0; // first == null, second == null; first == second
            }

            return first.CompareTo(second);
        }

        private int CompareHostNameWith(DisplayAddress other)
        {
            if (other.hostName == null)
            {
                return 1; // this.hostName != null, other.hostName == null; this > other
            }

            // Host names compare culture-sensitively using the current culture.
            return string.Compare(hostName, other.hostName, StringComparison.CurrentCulture);
        }

        private int CompareIpAddressWith(DisplayAddress other)
        {
            if (other.hostName != null)
            {
                return -1; // this.hostName == null, other.hostName != null; this < other
            }

            return IPAddressComparer.Compare(this.ipAddress, other.ipAddress);
        }

        private int ComparePorts(DisplayAddress other)
        {
            return this.httpPort.CompareTo(other.httpPort);
        }
    }
}
