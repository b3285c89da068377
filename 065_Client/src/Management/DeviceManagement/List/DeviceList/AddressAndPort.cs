/*
 * Wraps a network address with a port and an HTTPS flag, adding port-aware ordering and display.
 * Ordering first uses the base address comparison and then the port. Equality and the `==`
 * operators go through the base class's `Equals`. `ToString` leaves out the port when it is the
 * default for the scheme.
 */
using System;
using Telvonex.Core.Contracts;
using Client.Common.Network;
using CA.Core.Text.FormattingTools;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    public class AddressAndPort : Address
    {
        public AddressAndPort(string address, int port, bool isHttpsEnabled = false) : base(address)
        {
            // Valid ports run from -1 to 65535, so -1 is accepted as well as the full unsigned
            // 16-bit range.
            Parameter.Requires(port >= -1 && port < 65536);
            IsHttpsEnabled = isHttpsEnabled;
            Port = port;
        }

        public int Port { get; }
        /// <summary>
        /// This flag is used only to pick the default port that `ToString` hides.
        /// </summary>
        private bool IsHttpsEnabled { get; }

        #region Equality Operators

        /// <summary>
        /// Two nulls are equal, and a null left side differs from any right side. Otherwise the
        /// decision goes to `Equals`, which defers entirely to the base class.
        /// </summary>
        public static bool operator ==(AddressAndPort x, AddressAndPort y)
        {
            if (x is null && y is null)
            {
                return true;
            }

            if (x is null)
            {
                return false;
            }

            return x.Equals(y);
        }

        public static bool operator !=(AddressAndPort x, AddressAndPort y)
        {
            return !(x == y);
        }

        #endregion

        #region Comparer Operators

        /// <summary>
        /// The ordering operators throw `ArgumentNullException` when either side is null, unlike
        /// `==` and `!=`.
        /// </summary>
        public static bool operator <(AddressAndPort x, AddressAndPort y)
        {
            ArgumentNullException.ThrowIfNull(x, nameof(x));
            ArgumentNullException.ThrowIfNull(y, nameof(y));

            return x.CompareTo(y) < 0;
        }

        public static bool operator >(AddressAndPort x, AddressAndPort y)
        {
            ArgumentNullException.ThrowIfNull(x, nameof(x));
            ArgumentNullException.ThrowIfNull(y, nameof(y));

            return x.CompareTo(y) > 0;
        }

        public static bool operator <=(AddressAndPort x, AddressAndPort y)
        {
            ArgumentNullException.ThrowIfNull(x, nameof(x));
            ArgumentNullException.ThrowIfNull(y, nameof(y));

            return x.CompareTo(y) <= 0;
        }

        public static bool operator >=(AddressAndPort x, AddressAndPort y)
        {
            ArgumentNullException.ThrowIfNull(x, nameof(x));
            ArgumentNullException.ThrowIfNull(y, nameof(y));

            return x.CompareTo(y) >= 0;
        }
        #endregion

        public override int CompareTo(object obj)
        {
            // Any object that is not an `AddressAndPort`, null included, sorts before this one
            // because the method returns 1.
            if (!(obj is AddressAndPort other))
            {
                return 1;
            }

            var result = base.CompareTo(obj);
            if(result != 0)
            {
                return result;
            }

            // The port only breaks ties between equal addresses. For example, the same host with
            // ports 80 and 8080 compares as -1.
            return ComparePort(other.Port);
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            // With HTTPS, port 443 prints as the bare base string and port 8443 prints as
            // `"host:8443"`. Without HTTPS, port 80 is the one left out.
            var standardPort = IsHttpsEnabled ? 443 : 80;
            if (Port == standardPort)
            {
                return base.ToString();
            }

            // When there is no host name, the IP address is printed with the port instead.
            if (HostName is null)
            {
                return StringFormat.CurrentCulture("{0}:{1}", IPAddress, Port);
            }

            return StringFormat.CurrentCulture("{0}:{1}", HostName, Port);
        }

        private int ComparePort(int otherPort)
        {
            if (Port > otherPort)
            {
                return 1;
            }

            if (Port < otherPort)
            {
                return -1;
            }

            return 0;
        }
    }
}
