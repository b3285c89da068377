/*
 * Identifies a server either by inventory id or by address and optional port, and gives it
 * equality, hashing, ordering and display text. Equality and hashing use the inventory id when it
 * is set and the ordinal address plus port otherwise. Ordering always uses address and port: IP
 * addresses sort before host names, and ports break ties. The comparison operators route through
 * Compare or CompareTo, and null operands are handled either in each operator or in Compare.
 */
namespace Client.Application.LogOn
{
    using Telvonex.ClientCommunication.Servers;
    using Client.Common.Network;
    using CA.Core.Text;
    using System.Net;

    public class ServerAddressAndPort : System.IComparable, System.IComparable<ServerAddressAndPort>
    {
        public ServerAddressAndPort(string address, int? port, InventoryId? inventoryId = null)
        {
            this.Address = address;
            this.Port = port;
            this.InventoryId = inventoryId ?? InventoryId.Empty;
        }

        public string Address { get; }

        public int? Port { get; }

        public InventoryId InventoryId { get; }

        public static bool operator ==(ServerAddressAndPort first, ServerAddressAndPort second)
        {
            return object.Equals(first, second);
        }

        public static bool operator !=(ServerAddressAndPort first, ServerAddressAndPort second)
        {
            return !object.Equals(first, second);
        }

        public static bool operator <(ServerAddressAndPort first, ServerAddressAndPort second)
        {
            return Compare(first, second) < 0;
        }

        public static bool operator >(ServerAddressAndPort first, ServerAddressAndPort second)
        {
            return Compare(first, second) > 0;
        }

        public static bool operator <=(ServerAddressAndPort left, ServerAddressAndPort right)
        {
            // A null left operand counts as less than or equal to anything, including null.
            return !(left is object) || left.CompareTo(right) <= 0;
        }

        public static bool operator >=(ServerAddressAndPort left, ServerAddressAndPort right)
        {
            // With a null left operand, the result is true only when the right operand is also
            // null.
            return left is object ? left.CompareTo(right) >= 0 : right is null;
        }

        public bool Equals(ServerAddressAndPort other)
        {
            if (other is null)
            {
                return false;
            }

            // Equality is decided by this instance's inventory id when it has one, so two entries
            // with the same id but different addresses are equal.
            if (!this.InventoryId.IsEmpty)
            {
                return this.InventoryId == other.InventoryId;
            }

            // Addresses must match ordinally and case-sensitively, and then ports must match,
            // including null: "host" with port 80 differs from "host" with no port.
            if (this.Address.Equals(other.Address, System.StringComparison.Ordinal))
            {
                return this.Port.Equals(other.Port);
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ServerAddressAndPort);
        }

        public override int GetHashCode()
        {
            // The hash mirrors Equals, using the inventory id when it is set and otherwise the
            // address and port combined.
            return this.InventoryId.IsEmpty ? System.HashCode.Combine(this.Address, this.Port) : this.InventoryId.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo(obj as ServerAddressAndPort);
        }

        public int CompareTo(ServerAddressAndPort other)
        {
            if (other is null)
            {
                return 1;
            }

            // The IP path is taken only when this address parses as an IP address; each helper
            // then checks what kind of address the other side has.
            int comparison = IPAddress.TryParse(this.Address, out var ipAddress) ? CompareIpAddressWith(ipAddress, other) : this.CompareHostNameWith(other);
            if (comparison == 0)
            {
                comparison = this.ComparePorts(other);
            }

            return comparison;
        }

        public override string ToString()
        {
            if (!this.InventoryId.IsEmpty)
            {
                return this.InventoryId.ToString();
            }

            // For example, address "srv" with port 8080 shows as "srv:8080", and with no port it
            // shows as just "srv".
            return this.Port.HasValue ? Format.Text("{0}:{1}", this.Address, this.Port) : this.Address;
        }

        private static int Compare(ServerAddressAndPort first, ServerAddressAndPort second)
        {
            // This uses ==, which goes through Equals, so two null operands or two equal servers
            // give 0 before any null is dereferenced.
            if (first == second)
            {
                return 0;
            }

            return first is null ? -1 : first.CompareTo(second);
        }

        // Per RFC 3986 ("Uniform Resource Identifier (URI): Generic Syntax"), IP addresses sit higher in the domain
        // hierarchy ("i.e there can't be any higher-level authority like a DNS reference).  As such, the IP address we'd like to have
        // will be the one that's both:
        // * parsable as an IP address
        // * sorted first by IP address lexically followed by port
        // This makes it rely on the IP address and not use port as a first sortation metric
        private static int CompareIpAddressWith(IPAddress ipAddress, ServerAddressAndPort other)
        {
            if (IPAddress.TryParse(other.Address, out var otherIpAddress))
            {
                return IPAddressComparer.Compare(ipAddress, otherIpAddress);
            }

            // An IP address sorts before any host name, and CompareHostNameWith returns 1 for the
            // reverse pairing, which keeps the order consistent in both directions.
            return -1;
        }

        private int CompareHostNameWith(ServerAddressAndPort other)
        {
            if (IPAddress.TryParse(other.Address, out var ipAddress))
            {
                return 1;
            }

            // Host names compare by the current culture, so their order can differ between
            // machines with different cultures.
            return string.Compare(this.Address, other.Address, System.StringComparison.CurrentCulture);
        }

        private int ComparePorts(ServerAddressAndPort other)
        {
            // A missing port counts as 0, so a null port sorts before any positive port.
            int thisPort = this.Port ?? 0;
            int otherPort = other.Port ?? 0;
            return thisPort.CompareTo(otherPort);
        }
    }
}
