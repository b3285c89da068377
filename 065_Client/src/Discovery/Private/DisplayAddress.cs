/*
 * Holds a device address for display and for sorting. ToString shows the host name when one was
 * accepted, else the communication address, and appends the HTTP port when it isn't 80 and
 * UriHelper.IsUri rejects the address. Ordering and equality both go through CompareTo, which puts
 * addresses without a host name before those with one and IP addresses before other strings, then
 * breaks ties by port. The operators route through the static Compare and object.Equals, so a null
 * operand never reaches an instance method.
 */
namespace Client.Discovery.Private
{
    using System;
    using System.Globalization;
    using CA.Core.Net;
    using Client.Common.Network;

    public class DisplayAddress : IComparable, IComparable<DisplayAddress>
    {
        private const int DefaultPort = 80;

        private readonly string communicationAddress;
        private readonly string hostName;
        private readonly int httpPort;

        /// <summary>
        /// The host name is kept only when useHostNameWhenPossible is set and the name isn't blank;
        /// otherwise hostName stays null and the instance displays and sorts by its communication
        /// address.
        /// </summary>
        public DisplayAddress(string communicationAddress, string hostName, int httpPort, bool useHostNameWhenPossible)
        {
            this.communicationAddress = communicationAddress;
            this.httpPort = httpPort;

            if (!string.IsNullOrWhiteSpace(hostName) && useHostNameWhenPossible)
            {
                this.hostName = hostName;
            }
        }

        public static bool operator < (DisplayAddress first, DisplayAddress second)
        {
            return Compare(first, second) < 0;
        }

        public static bool operator > (DisplayAddress first, DisplayAddress second)
        {
            return Compare(first, second) > 0;
        }

        public static bool operator ==(DisplayAddress first, DisplayAddress second)
        {
            return Equals(first, second);
        }

        public static bool operator !=(DisplayAddress first, DisplayAddress second)
        {
            return !Equals(first, second);
        }

        public override string ToString()
        {
            var display = this.hostName ?? this.communicationAddress;
            if (DefaultPort != this.httpPort && !UriHelper.IsUri(this.communicationAddress))
            {
                display = string.Format(CultureInfo.CurrentCulture, "{0}:{1}", display, this.httpPort);
            }

            return display;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as DisplayAddress);
        }

        public bool Equals(DisplayAddress other)
        {
            if (other == null)
            {
                return false;
            }

            return CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            // Uses the host name when there is one, matching CompareTo, which ignores the
            // communication address in that case; the port is left out of the hash.
            return this.hostName?.GetHashCode() ?? this.communicationAddress.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo(obj as DisplayAddress);
        }

        /// <summary>
        /// Null sorts before any instance. Example: two instances with the same host name but
        /// different communication addresses and equal ports compare as 0 and so are Equal.
        /// </summary>
        public int CompareTo(DisplayAddress other)
        {
            if (other == null)
            {
                return 1;
            }

            var compare = this.hostName != null ? this.CompareHostNameWith(other) : this.CompareCommunicationAddressWith(other);

            if (compare == 0)
            {
                compare = this.ComparePorts(other);
            }

            return compare;
        }

        private int CompareHostNameWith(DisplayAddress other)
        {
            if (other.hostName == null)
            {
                return 1; // the communication address is prioritized
            }

            return string.Compare(this.hostName, other.hostName, StringComparison.CurrentCulture);
        }

        private int CompareCommunicationAddressWith(DisplayAddress other)
        {
            // The first flag holds whether this instance's address parses as an IP, the second
            // whether the other's does; both parses run before the host-name check.
            var isCommunicationAddressIpOther = System.Net.IPAddress.TryParse(this.communicationAddress, out var preOtherAddress);
            var isOtherCommunicationAddressIp = System.Net.IPAddress.TryParse(other.communicationAddress, out var posOtherAddress);

            if (other.hostName != null)
            {
                return -1; // the communication address is prioritized
            }

            if (isCommunicationAddressIpOther && isOtherCommunicationAddressIp)
            {
                return IPAddressComparer.Compare(preOtherAddress, posOtherAddress);
            }

            if (!isCommunicationAddressIpOther && !isOtherCommunicationAddressIp)
            {
                return string.Compare(this.communicationAddress, other.communicationAddress, StringComparison.CurrentCulture);
            }

            return isCommunicationAddressIpOther ? -1 : 1; // tries to place IP addresses before other types
        }

        private int ComparePorts(DisplayAddress other)
        {
            return this.httpPort.CompareTo(other.httpPort);
        }

        /// <summary>
        /// A null first operand sorts below any instance and equals a null second; a non-null first
        /// with a null second goes to CompareTo, which returns 1.
        /// </summary>
        private static int Compare(DisplayAddress first, DisplayAddress second)
        {
            if (Equals(first, null))
            {
                if (second == null)
                {
                    return 0;
                }

                return -1;
            }

            return first.CompareTo(second);
        }
    }
}
