/*
 * Composite key of a server name plus a second comparable value of type T, such as
 * AddressAndPortData, which meets the constraint. Equality needs the same name and
 * OtherData.Equals to hold. Ordering compares names with invariant-culture rules first and falls
 * back to T's CompareTo only on a tie. The operators delegate to Equals and CompareTo and treat
 * null as the smallest value.
 */
using System;

namespace Client.Management.DeviceCredentials.Shared
{
	public class ServerNameAndOtherData<T> : IEquatable<ServerNameAndOtherData<T>>, IComparable<ServerNameAndOtherData<T>> where T : IEquatable<T>, IComparable<T>
	{
		public ServerNameAndOtherData(string serverName, T otherData)
		{
			this.ServerName = serverName;
			this.OtherData = otherData;
		}

		public string ServerName { get; }

		public T OtherData { get; }

		public static bool operator ==(ServerNameAndOtherData<T> left, ServerNameAndOtherData<T> right)
        {
            return left?.Equals(right) ?? (object)right == null;
        }

		public static bool operator !=(ServerNameAndOtherData<T> left, ServerNameAndOtherData<T> right)
        {
            return !(left == right);
        }

		public static bool operator <(ServerNameAndOtherData<T> left, ServerNameAndOtherData<T> right)
		{
			return left == null ? right != null : left.CompareTo(right) < 0;
		}

		public static bool operator <=(ServerNameAndOtherData<T> left, ServerNameAndOtherData<T> right)
		{
			return left == null || left.CompareTo(right) <= 0;
		}

		public static bool operator >(ServerNameAndOtherData<T> left, ServerNameAndOtherData<T> right)
		{
			return left != null && left.CompareTo(right) > 0;
		}

		public static bool operator >=(ServerNameAndOtherData<T> left, ServerNameAndOtherData<T> right)
		{
			return left == null ? right == null : left.CompareTo(right) >= 0;
		}

		public bool Equals(ServerNameAndOtherData<T> other)
		{
			if (other == null)
			{
				return false;
			}

			if (this.ServerName == other.ServerName)
			{
				// OtherData is compared only once the names match, so T's Equals runs only for
				// pairs on the same server.
				return this.OtherData.Equals(other.OtherData);
			}

			return false;
		}

		public int CompareTo(ServerNameAndOtherData<T> other)
		{
			if (other == null)
			{
				return 1;
			}
			int compareServerName = String.Compare(this.ServerName, other.ServerName, StringComparison.InvariantCulture);
			// Names "A" and "B" give a negative result whatever OtherData holds; equal names
			// return whatever T's CompareTo returns.
			return compareServerName != 0
					? compareServerName
					: this.OtherData.CompareTo(other.OtherData);
		}

		public override bool Equals(object obj)
        {
            // Reference identity short-circuits before the typed comparison. Any object of another
            // type becomes null through the as cast and yields false.
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            return this.Equals(obj as ServerNameAndOtherData<T>);
        }

		public override int GetHashCode()
        {
            return (this.ServerName.GetHashCode() + 1838912911) ^ (this.OtherData.GetHashCode() + 946522717);
        }
	}
}
