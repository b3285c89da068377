/*
 * Holds values shared by SSDP packet building and parsing: the description path, the date format,
 * port 1900, UTF-8 encoding, the cache time and the standard SSDP multicast group.
 */
namespace Telvonex.Net.Ssdp.Private.Common
{
	using System;
	using System.Globalization;
	using System.Net;
	using System.Text;

	static class SsdpConstants
	{
		public const string RelativeDescriptionFilePath = "/rootdesc1.xml";
		public static readonly string DateTimeFormat = DateTimeFormatInfo.CurrentInfo.RFC1123Pattern;
		public const int DefaultPort = 1900;
		public static readonly Encoding SsdpEncoding = Encoding.UTF8;
		public static readonly TimeSpan SsdpCacheTime = TimeSpan.FromMinutes(2);
		public static readonly IPAddress SsdpMulticastAddress = IPAddress.Parse("239.255.255.250");

		public const int SearchPacketsTimeToLive = 6;

		/// <summary>
		/// Creates a new endpoint on each call, so callers never share or alter one instance.
		/// </summary>
		public static IPEndPoint SsdpMulticastEndpoint()
		{
			return new IPEndPoint(SsdpMulticastAddress, DefaultPort);
		}
	}
}
