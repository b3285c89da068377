/*
 * Immutable key pairing an address string with a port. Equality requires both to match exactly,
 * and ordering sorts by address and then by port. Every operator treats null as below any
 * instance. The static operators route through Equals and CompareTo, so changing those two methods
 * changes the operators too.
 */
using System;
using System.Globalization;

namespace Client.Management.DeviceCredentials.Shared
{
	public class AddressAndPortData : IEquatable<AddressAndPortData>, IComparable<AddressAndPortData>
	{
		public AddressAndPortData(string address, int port)
		{
			this.Address = address;
			this.Port = port;
		}

		public string Address { get; }
		public int Port { get; }

		public static bool operator ==(AddressAndPortData left, AddressAndPortData right)
        {
            return left?.Equals(right) ?? (object)right == null;
        }

		public static bool operator !=(AddressAndPortData left, AddressAndPortData right)
        {
            return !(left == right);
        }

		public static bool operator <(AddressAndPortData left, AddressAndPortData right)
		{
			// A null left operand is less only than a non-null right one, so null < null is false.
			return left == null ? right != null : left.CompareTo(right) < 0;
		}

		public static bool operator <=(AddressAndPortData left, AddressAndPortData right)
		{
			// A null left operand is always less than or equal; this matches CompareTo returning 1
			// when only the right side is null.
			return left == null || left.CompareTo(right) <= 0;
		}

		public static bool operator >(AddressAndPortData left, AddressAndPortData right)
		{
			return left != null && left.CompareTo(right) > 0;
		}

		public static bool operator >=(AddressAndPortData left, AddressAndPortData right)
		{
			return left == null ? right == null : left.CompareTo(right) >= 0;
		}

		public bool Equals(AddressAndPortData other)
		{
			if (other == null)
			{
				return false;
			}

			return this.Address == other.Address && this.Port == other.Port;
		}

		public int CompareTo(AddressAndPortData other)
		{
			if (other == null)
			{
				return 1;
			}

			// Address decides first and the port only breaks ties: ("cam", 80) against ("cam",
			// 443) returns -1.
			int addressCompare = String.Compare(this.Address, other.Address, false, CultureInfo.InvariantCulture);
			if (addressCompare != 0)
			{
				return addressCompare;
			}
			if (this.Port < other.Port)
			{
				return -1;
			}
			if (this.Port > other.Port)
			{
				return 1;
			}
			return 0;
		}

		public override bool Equals(object obj)
        {
            return this.Equals(obj as AddressAndPortData);
        }

		public override int GetHashCode()
        {
            // Combines both field hashes so that instances equal under Equals produce the same
            // hash.
            return (this.Address.GetHashCode() + 669094453) ^ (this.Port.GetHashCode() + 104243026);
        }
	}
}
