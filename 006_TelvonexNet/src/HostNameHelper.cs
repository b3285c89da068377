using System;

namespace Telvonex.Net
{
	/// <summary>
	/// Validates a host name or IPv4 address, optionally followed by a single ":port". An IPv6
	/// literal contains colons, so it splits into more than two parts and is rejected.
	/// </summary>
	public static class HostNameHelper
	{
		/// <summary>
		/// Checks if a host name is valid.
		/// </summary>
		/// <returns>true if the host name is valid, otherwise false.</returns>
		public static bool IsValidHostName(string hostName, bool isAllowingPort)
		{
			if (string.IsNullOrEmpty(hostName))
			{
				return false;
			}

			// check for ports
			string[] addresses = hostName.Split(':');
			if (addresses.Length > 2)
			{
				// more than one port found
				return false;
			}

			if (!isAllowingPort && addresses.Length > 1)
			{
				// no ports allowed
				return false;
			}

			// validate address
			bool isValidAddress = ValidateAddress(addresses[0]);
			if (!isValidAddress)
			{
				return false;
			}

			// validate port
			if (addresses.Length == 2 && !ValidatePort(addresses[1]))
			{
				return false;
			}

			return true;
		}

		private static bool ValidateAddress(string address)
		{
			var hostType = Uri.CheckHostName(address);
			// Basic and Unknown from Uri.CheckHostName mean the text is not a DNS name or IP
			// literal; 255 characters is the length limit applied.
			return !(hostType == UriHostNameType.Basic || hostType == UriHostNameType.Unknown || address.Length > 255);
		}

		private static bool ValidatePort(string port)
		{
			// Any value from 0 to 65535 is accepted, so port 0 passes.
			return UInt16.TryParse(port, out _);
		}
	}
}
