/*
 * Abstract base for NTP server entries whose identity is the Address string alone, compared with
 * the invariant culture and ignoring case. Equality, hashing, ordering and the operators all
 * follow that rule. As a result, models of different derived types whose addresses differ only in
 * letter case count as equal.
 */
using System;
using System.Globalization;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Devices.Time
{
	public abstract class NtpServerModel : ViewModelBase, IComparable
	{
		protected NtpServerModel(string address)
		{
			Address = address;
		}

		public string Address { get; }

		public static bool operator ==(NtpServerModel left, NtpServerModel right)
		{
			if (left is null)
			{
				return right is null;
			}

			return left.Equals(right);
		}

		public static bool operator !=(NtpServerModel left, NtpServerModel right)
		{
			return !(left == right);
		}

		public static bool operator <(NtpServerModel left, NtpServerModel right)
		{
			// A null left operand is less than any non-null right operand, and a non-null left
			// operand uses CompareTo.
			return left is null ? right is not null : left.CompareTo(right) < 0;
		}

		public static bool operator <=(NtpServerModel left, NtpServerModel right)
		{
			return left is null || left.CompareTo(right) <= 0;
		}

		public static bool operator >(NtpServerModel left, NtpServerModel right)
		{
			return left is not null && left.CompareTo(right) > 0;
		}

		public static bool operator >=(NtpServerModel left, NtpServerModel right)
		{
			return left is null ? right is null : left.CompareTo(right) >= 0;
		}

		public int CompareTo(object obj)
		{
			// Anything that is not an NtpServerModel, including null, compares as -1, so this
			// model orders before it.
			if (obj is not NtpServerModel ntpAcsServerModel)
			{
				return -1;
			}

			return string.Compare(Address, ntpAcsServerModel.Address, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase);
		}

		public override bool Equals(object obj)
		{
			if(obj is not NtpServerModel ntpAcsServerModel)
			{
				return false;
			}

			return string.Equals(Address, ntpAcsServerModel.Address, StringComparison.InvariantCultureIgnoreCase);
		}

		public override int GetHashCode()
		{
			return Address.GetHashCode(StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
