/*
 * Holds a device address with its port and HTTPS flag, formats it for display and gives it an
 * ordering. All comparisons and equality checks go through CompareTo. It orders by address first
 * and breaks ties by port. The HTTPS flag never takes part, so two values that differ only in that
 * flag are equal.
 */
using System;
using System.Globalization;
using System.Net;
using Client.Common.Network;

namespace Client.Configuration.Discovery.Private
{
    public class DisplayIPAddress : IComparable<DisplayIPAddress>, IComparable
    {
        private readonly string ipAddress;
        private readonly int port;
        private readonly bool isHttpsEnabled;

        public DisplayIPAddress(string ipAddress, int port, bool isHttpsEnabled)
        {
            this.ipAddress = ipAddress;
            this.port = port;
            this.isHttpsEnabled = isHttpsEnabled;
        }

        public static bool operator <(DisplayIPAddress first, DisplayIPAddress second)
        {
            return Compare(first, second) < 0;
        }

        public static bool operator >(DisplayIPAddress first, DisplayIPAddress second)
        {
            return Compare(first, second) > 0;
        }

        public static bool operator ==(DisplayIPAddress first, DisplayIPAddress second)
        {
            return first?.Equals(second) ?? second is null;
        }

        public static bool operator !=(DisplayIPAddress first, DisplayIPAddress second)
        {
            return !(first == second);
        }

        /// <summary>
        /// A null left operand counts as less than or equal to anything, including null. A non-null
        /// left compared with null yields false here, because CompareTo(null) returns 1.
        /// </summary>
        public static bool operator <=(DisplayIPAddress left, DisplayIPAddress right)
        {
            return left is null || left.CompareTo(right) <= 0;
        }

        public static bool operator >=(DisplayIPAddress left, DisplayIPAddress right)
        {
            // A null left operand is greater than or equal only to another null.
            return left is null ? right is null : left.CompareTo(right) >= 0;
        }

        public override string ToString()
        {
            if (isHttpsEnabled)
            {
                return ipAddress;
            }

            if (port != 80 && port != -1 && !string.IsNullOrEmpty(ipAddress))
            {
                return string.Format(CultureInfo.CurrentCulture, "{0}:{1}", ipAddress, port);
            }

            return ipAddress;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DisplayIPAddress);
        }

        public bool Equals(DisplayIPAddress other)
        {
            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (other is null)
            {
                return false;
            }

            return CompareTo(other) == 0;
        }

        /// <summary>
        /// Only the address text is hashed, so values that differ only by port share a hash code,
        /// and Equals then tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return ipAddress.GetHashCode(StringComparison.Ordinal);
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo(obj as DisplayIPAddress);
        }

        public int CompareTo(DisplayIPAddress other)
        {
            // Any instance sorts after null.
            if (other is null)
            {
                return 1;
            }

            int ipCompare = this.CompareIPAddressWith(other);
            if (ipCompare == 0)
            {
                ipCompare = this.ComparePorts(other);
            }

            return ipCompare;
        }

        private int CompareIPAddressWith(DisplayIPAddress other)
        {
            var thisIPWasParsed = IPAddress.TryParse(ipAddress, out var thisIP);
            var otherIPWasParsed = IPAddress.TryParse(other.ipAddress, out var otherIP);
            if (!thisIPWasParsed && otherIPWasParsed)
            {
                return -1;
            }

            if (thisIPWasParsed && !otherIPWasParsed)
            {
                return 1;
            }

            if (!thisIPWasParsed)
            {
                return string.Compare(ipAddress, other.ipAddress, StringComparison.InvariantCulture);
            }

            return IPAddressComparer.Compare(thisIP, otherIP);
        }

        private int ComparePorts(DisplayIPAddress other)
        {
            return port.CompareTo(other.port);
        }

        /// <summary>
        /// Helper for the &lt; and &gt; operators. It orders a null first before a non-null second
        /// and treats two nulls as equal.
        /// </summary>
        private static int Compare(DisplayIPAddress first, DisplayIPAddress second)
        {
            if (first is null)
            {
                if (second is not null)
                {
                    return -1;
                }

                return 0;
            }

            return first.CompareTo(second);
        }
    }
}
