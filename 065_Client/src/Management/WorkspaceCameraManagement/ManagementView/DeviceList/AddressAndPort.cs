/*
 * Represents a device address together with a port. It adds port-aware ordering on top of the base
 * address comparison, and prints the address with ":port" unless the port is the default for the
 * chosen scheme. Ordering compares the base address first and uses the port only to break ties.
 * Equality defers to the base class, hashing returns a constant, and the HTTPS flag affects only
 * the text form.
 */
using System;
using CA.Core.Text.FormattingTools;
using Telvonex.Core.Contracts;
using Client.Common.Network;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    public class AddressAndPort : Address
    {
        /// <summary>
        /// Port treated as the default when HTTPS is off; ToString leaves it out in that case.
        /// </summary>
        private const int DefaultCameraPort = 80;
        private const int DefaultHttpsPort = 443;

        private bool IsHttpsEnabled { get; }
        public int Port { get; }

        public AddressAndPort(string address, int port, bool isHttpsEnabled = false) : base(address)
        {
            // Accepts -1 as well as the full 0..65535 range; any other value fails the
            // precondition before any state is set.
            Parameter.Requires(port >= -1 && port <= ushort.MaxValue);
            IsHttpsEnabled = isHttpsEnabled;
            Port = port;
        }

        // Equality And Comparison
        public static bool operator ==(AddressAndPort x, AddressAndPort y)
        {
            // Two null references are equal. A null left operand against a non-null right one is
            // unequal. Otherwise the result comes from Equals.
            if (Object.ReferenceEquals(x, null) && Object.ReferenceEquals(y, null))
            {
                return true;
            }

            if (Object.ReferenceEquals(x, null))
            {
                return false;
            }

            return x.Equals(y);
        }

        public static bool operator !=(AddressAndPort x, AddressAndPort y)
        {
            return !(x == y);
        }
        public static bool operator <(AddressAndPort x, AddressAndPort y)
        {
            // These null checks go through the overloaded == above, so a null left operand throws
            // here instead of failing inside CompareTo.
            if (x == null) throw new ArgumentNullException(nameof(x));
            if (y == null) throw new ArgumentNullException(nameof(y));

            return x.CompareTo(y) < 0;
        }
        public static bool operator >(AddressAndPort x, AddressAndPort y)
        {
            if (x == null) throw new ArgumentNullException(nameof(x));
            if (y == null) throw new ArgumentNullException(nameof(y));

            return x.CompareTo(y) > 0;
        }
        public static bool operator <=(AddressAndPort x, AddressAndPort y)
        {
            if (x == null) throw new ArgumentNullException(nameof(x));
            if (y == null) throw new ArgumentNullException(nameof(y));

            return x.CompareTo(y) <= 0;
        }
        public static bool operator >=(AddressAndPort x, AddressAndPort y)
        {
            if (x == null) throw new ArgumentNullException(nameof(x));
            if (y == null) throw new ArgumentNullException(nameof(y));

            return x.CompareTo(y) >= 0;
        }

        public override int CompareTo(object obj)
        {
            var other = obj as AddressAndPort;
            // Null, or any object that is not an AddressAndPort, sorts before this one (result 1),
            // so base.CompareTo only ever sees AddressAndPort arguments.
            if (other == null) return 1;

            int addressComparisonResult = base.CompareTo(obj);
            if (addressComparisonResult != 0) return addressComparisonResult;

            // The port is only a tie-breaker: with equal base addresses, port 80 sorts before port
            // 8080, while different addresses are ordered by the base alone whatever their ports.
            var portComparisonResult = ComparePort(other.Port);
            if (portComparisonResult != 0) return portComparisonResult;

            return 0;
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // A constant hash stays consistent with whatever base.Equals compares, since equal
            // objects always share it.
            return 0;
        }

        private int ComparePort(int otherPort)
        {
            if (Port > otherPort) return 1;
            if (Port < otherPort) return -1;
            return 0;
        }

        public override string ToString()
        {
            // The default depends on the HTTPS flag. HTTPS on 443 or plain on 80 prints only the
            // base text, while HTTPS on 80 prints host:80 and plain on 443 prints host:443.
            var defaultPart = (IsHttpsEnabled ? DefaultHttpsPort : DefaultCameraPort);

            if (Port == defaultPart)
            {
                return base.ToString();
            }

            // The host name is used when present; the IP address is used only when HostName is
            // null.
            return (HostName == null)
                ? StringFormat.CurrentCulture("{0}:{1}", IPAddress, Port)
                : StringFormat.CurrentCulture("{0}:{1}", HostName, Port);
        }
    }
}
