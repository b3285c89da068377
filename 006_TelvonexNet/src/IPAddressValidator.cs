using Telvonex.Net.Range;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace Telvonex.Net
{
	public static class IPAddressValidator
	{
		public static IEnumerable<IPAddress> FilterOutIPv6(IEnumerable<IPAddress> addresses)
		{
			Parameter.RequiresNotNull(addresses);
			return addresses.Where(address => address.AddressFamily != AddressFamily.InterNetworkV6);
		}

		/// <summary>
		/// Checks if a IP address is valid, nominal.
		/// Example of invalid addresses: 0.0.0.0, ""
		/// </summary>
		/// <returns>true if the IP address is valid, otherwise false.</returns>
		public static bool IsValidIPAddress(string? ipAddress)
		{
			return IsValidIPAddress(ipAddress, (string?) null);
		}

		/// <summary>
		/// Checks if a IP address is valid, nominal.
		/// Example of invalid addresses: 0.0.0.0, ""
		/// </summary>
		/// <returns>true if the IP address is valid, otherwise false.</returns>
		public static bool IsValidIPAddress(IPAddress ipAddress)
		{
			return IsValidIPAddress(ipAddress, (IPAddress?) null);
		}

		public static bool IsValidIPAddress(string? ipAddress, string? subnetMask)
		{
			if (!TryParseIPString(ipAddress, out var ip))
			{
				return false;
			}

			if (subnetMask is not null)
			{
				// A mask that is given but fails to parse makes the whole check fail instead of
				// being ignored.
				return IPAddress.TryParse(subnetMask, out var submask) && IsValidIPAddress(ip, submask);
			}

			return IsValidIPAddress(ip, (IPAddress?) null);
		}

		public static bool IsValidIPAddress(IPAddress ipAddress, IPAddress? subnetMask)
		{
			if (ipAddress.Equals(IPAddress.Any) || ipAddress.Equals(IPAddress.Broadcast))
			{
				return false;
			}

			if (subnetMask is not null)
			{
				var subnetMaskBits = BitConverter.ToUInt32(subnetMask.GetAddressBytes(), 0);
				var ipAddressBits = BitConverter.ToUInt32(ipAddress.GetAddressBytes(), 0);

				var networkId = ipAddressBits & subnetMaskBits;
				var broadcastAddress = ipAddressBits | ~subnetMaskBits;
				if (ipAddressBits != networkId && ipAddressBits != broadcastAddress)
				{
					return true;
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks if a subnet mask is valid.
		/// Example of invalid subnet masks: 255.366.0.0, "", 255, 255..0.0
		/// </summary>
		/// <returns>true if the subnet mask is valid, otherwise false.</returns>
		public static bool IsValidSubnetMask(string subnetMask)
		{
			if (!IPAddress.TryParse(subnetMask, out var address))
			{
				return false;
			}

			return IsValidSubnetMask(address);
		}

		/// <summary>
		/// Checks if a subnet mask is valid.
		/// Example of invalid subnet masks: 255.366.0.0, "", 255, 255..0.0
		/// </summary>
		/// <returns>true if the subnet mask is valid, otherwise false.</returns>
		public static bool IsValidSubnetMask(IPAddress subnetMask)
		{
			if (!IsValidIPAddress(subnetMask))
			{
				return false;
			}

			var bytes = subnetMask.GetAddressBytes();
			var bits = new BitArray(new[] { bytes[0] });
			// Needs 4 bytes (IPv4) and the top bit of the first byte set, so 0.x.x.x masks fail
			// here.
			if (bytes.Length * 8 != 32 || !bits[7])
			{
				return false;
			}

			var onesOnly = true;

			for (var byteIndex = 0; byteIndex < bytes.Length; ++byteIndex)
			{
				bits = new BitArray(new[] { bytes[byteIndex] });
				for (var index = 7; index >= 0; --index)
				{
					if (bits[index] && !onesOnly)
					{
						return false;
					}

					if (!bits[index])
					{
						onesOnly = false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Check if ip addresses given are in the same subnet
		/// </summary>
		public static bool IsInSameSubnet(string address1, string address2, string subnetMask)
		{
			// Any text that fails to parse gives false instead of throwing.
			if (!IPAddress.TryParse(address1, out var add1) || !IPAddress.TryParse(address2, out var add2) || !IPAddress.TryParse(subnetMask, out var subnet))
			{
				return false;
			}

			return IsInSameSubnet(add1, add2, subnet);
		}

		/// <summary>
		/// Check if ip addresses given are in the same subnet
		/// </summary>
		public static bool IsInSameSubnet(IPAddress address1, IPAddress address2, IPAddress subnetMask)
		{
			var network1 = GetNetwork(address1, subnetMask);
			var network2 = GetNetwork(address2, subnetMask);
			return network1.Equals(network2);
		}

		public static bool IsIPRangesInSameSubnet(string ipRanges, string referenceAddress, string subnetMask)
		{
			if (!IPAddress.TryParse(referenceAddress, out var referenceAdd) || !IPAddress.TryParse(subnetMask, out var subnet))
			{
				return false;
			}

			if (!IPRanges.TryParse(ipRanges, out var ipRange))
			{
				return false;
			}

			return IsIPRangesInSameSubnet(ipRange, referenceAdd, subnet);
		}

		/// <summary>
		/// Every range must keep its first and last addresses in one network, and that network must
		/// match the reference. An empty list returns true.
		/// </summary>
		public static bool IsIPRangesInSameSubnet(IReadOnlyList<IIPRange> ipRanges, IPAddress referenceAddress, IPAddress subnetMask)
		{
			foreach (var ipRange in ipRanges)
			{
				var networkFirst = GetNetwork(ipRange.First, subnetMask);
				var networkLast = GetNetwork(ipRange.Last, subnetMask);
				var networkReference = GetNetwork(referenceAddress, subnetMask);

				if (!networkFirst.Equals(networkLast) || !networkLast.Equals(networkReference))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Try parse ipstring to IPAddress object using regex to minimize exceptions
		/// </summary>
		private static bool TryParseIPString(string? ipString, out IPAddress? address)
		{
			address = null;
			if (string.IsNullOrEmpty(ipString))
			{
				return false;
			}

			// IP string
			var regex = new Regex(@"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$");
			return regex.IsMatch(ipString) && IPAddress.TryParse(ipString, out address);
		}

		private static IPAddress GetNetwork(IPAddress address, IPAddress subnetMask)
		{
			byte[] address_bytes = address.GetAddressBytes();
			byte[] mask_bytes = subnetMask.GetAddressBytes();

			// Mixing IPv4 and IPv6 throws here, so the IsInSameSubnet overloads can throw despite
			// returning bool.
			if (address_bytes.Length != mask_bytes.Length)
			{
				// The lengths of IP address and subnet mask do not match.
				throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
			}

			byte[] network_bytes = new byte[address_bytes.Length];

			for (int i = 0; i < network_bytes.Length; i++)
			{
				network_bytes[i] = (byte) (address_bytes[i] & mask_bytes[i]);
			}

			return new IPAddress(network_bytes);
		}
	}
}
