/*
 * Models one SSDP message as a start line plus a case-insensitive header map, with the endpoints
 * it came from or goes to. Static factories fill in the headers for M-SEARCH requests, 200 OK
 * search responses, and alive and byebye NOTIFY messages. Each server-side factory adds an
 * optional external location and then the caller's extra headers last. ConvertToBytePacket turns
 * the packet into the UTF-8, HTTP-style text sent on the wire, and SsdpPacketParser fills packets
 * through the indexer when reading.
 */
namespace Telvonex.Net.Ssdp.Private.Common
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Net;
	using System.Text;
	using Telvonex.Core.Contracts;
	using Telvonex.Net.Ssdp.Private.Server;

	class SsdpPacket
	{
		const string HttpEndOfLine = "\r\n";
		const string HeaderNameAndValueSeparator = ": ";
		const string CacheControlMaxAge = "max-age={0}";
		/// <summary>
		/// Keys are always upper case because every write upper-cases the name or uses an
		/// upper-case constant, which makes header lookup case-insensitive.
		/// </summary>
		readonly Dictionary<string, string> ssdpHeaders = new Dictionary<string, string>();

		public SsdpPacket(string packetStartLine)
		{
			PacketStartLine = packetStartLine;
		}

		public string PacketStartLine { get; private set; }

		public IPEndPoint SourceIPEndPoint { get; set; }

		public IPEndPoint DestinationIPEndPoint { get; set; }

		/// <summary>
		/// Uses UTC and invariant culture so that day and month names don't follow the local
		/// culture.
		/// </summary>
		static string NowDate
		{
			get
			{
				return DateTime.UtcNow.ToString(SsdpConstants.DateTimeFormat, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Setting a name that is already present replaces its value, so a later duplicate wins;
		/// the getter throws KeyNotFoundException for a missing header, unlike TryGetHeaderValue.
		/// </summary>
		public string this[string headerName]
		{
			get
			{
				return ssdpHeaders[headerName.ToUpperInvariant()];
			}
			set
			{
				ssdpHeaders[headerName.ToUpperInvariant()] = value;
			}
		}

		public static SsdpPacket CreateSearchPacket(SsdpSearchSettings settings, TimeSpan maxTime)
		{
			Parameter.RequiresNotNull(settings);
			// MX is written from TotalSeconds with invariant culture, so 3 seconds gives "3" and
			// 1.5 seconds gives "1.5".
			Parameter.Requires(maxTime >= TimeSpan.Zero);
			return new SsdpPacket("M-SEARCH * HTTP/1.1")
			{
				DestinationIPEndPoint = settings.MulticastIPEndpoint,
				["MAN"] = "\"ssdp:discover\"",
				["MX"] = maxTime.TotalSeconds.ToString(CultureInfo.InvariantCulture),
				["HOST"] = settings.MulticastIPEndpoint.ToString(),
				["ST"] = settings.SearchTarget
			};
		}

		public static SsdpPacket CreateResponsePacket(SsdpServerSettings serverSettings, IPEndPoint destination, IPEndPoint xmlFileEndPoint)
		{
			Parameter.RequiresNotNull(serverSettings);
			Parameter.RequiresNotNull(destination);
			Parameter.RequiresNotNull(xmlFileEndPoint);

			var response = new SsdpPacket("HTTP/1.1 200 OK")
				{
					DestinationIPEndPoint = destination,
					["DATE"] = NowDate,
					["EXT"] = string.Empty,
					["CACHE-CONTROL"] = CacheControlHeader(serverSettings.CacheTime),
					["LOCATION"] = GetXmlDescriptionFileLocation(xmlFileEndPoint).ToString(),
					["SERVER"] = GetServerNameAndVersionText(serverSettings),
					["ST"] = serverSettings.SearchTarget,
					["USN"] = GetUniqueServiceName(serverSettings)
				};

			// These run after the standard headers, so an extra header with the same name, in any
			// case, overrides a standard one.
			response.AddExternalLocation(xmlFileEndPoint.Address, serverSettings);
			response.AddExtraHeaders(serverSettings.ExtraHeaders);

			return response;
		}

		public static SsdpPacket CreateNotifyPacket(SsdpServerSettings serverSettings, IPEndPoint xmlFileEndPoint)
		{
			Parameter.RequiresNotNull(serverSettings);
			Parameter.RequiresNotNull(xmlFileEndPoint);
			var notification = new SsdpPacket("NOTIFY * HTTP/1.1")
				{
					DestinationIPEndPoint = serverSettings.MulticastEndpoint,
					["DATE"] = NowDate,
					["HOST"] = serverSettings.MulticastEndpoint.ToString(),
					["CACHE-CONTROL"] = CacheControlHeader(serverSettings.CacheTime),
					["LOCATION"] = GetXmlDescriptionFileLocation(xmlFileEndPoint).ToString(),
					["NT"] = serverSettings.SearchTarget,
					["NTS"] = SsdpHeaders.AnnounceNotificationSubType,
					["SERVER"] = GetServerNameAndVersionText(serverSettings),
					["USN"] = GetUniqueServiceName(serverSettings)
				};

			notification.AddExternalLocation(xmlFileEndPoint.Address, serverSettings);
			notification.AddExtraHeaders(serverSettings.ExtraHeaders);

			return notification;
		}

		public static SsdpPacket CreateByeByePacket(SsdpServerSettings serverSettings, IPEndPoint xmlFileEndPoint)
		{
			Parameter.RequiresNotNull(serverSettings);
			Parameter.RequiresNotNull(xmlFileEndPoint);
			// Byebye packets carry no DATE or SERVER header, unlike alive notifications.
			var leaveNotification = new SsdpPacket("NOTIFY * HTTP/1.1")
				{
					DestinationIPEndPoint = serverSettings.MulticastEndpoint,
					["HOST"] = serverSettings.MulticastEndpoint.ToString(),
					["CACHE-CONTROL"] = CacheControlHeader(serverSettings.CacheTime),
					["LOCATION"] = GetXmlDescriptionFileLocation(xmlFileEndPoint).ToString(),
					["NTS"] = SsdpHeaders.LeaveNotificationSubType,
					["NT"] = serverSettings.SearchTarget,
					["USN"] = GetUniqueServiceName(serverSettings)
				};

			leaveNotification.AddExternalLocation(xmlFileEndPoint.Address, serverSettings);
			leaveNotification.AddExtraHeaders(serverSettings.ExtraHeaders);

      return leaveNotification;
		}

		public byte[] ConvertToBytePacket()
		{
			// Each header becomes "KEY: value" plus CRLF, in dictionary enumeration order, so EXT
			// with its empty value is written as "EXT: ".
			var packetBuilder = new StringBuilder(PacketStartLine + HttpEndOfLine);
			foreach (var ssdpHeaderKey in ssdpHeaders.Keys)
			{
				var ssdpHeaderValue = ssdpHeaders[ssdpHeaderKey];
				packetBuilder.Append(ssdpHeaderKey + HeaderNameAndValueSeparator + ssdpHeaderValue + HttpEndOfLine);
			}

			// The extra CRLF produces the blank line that ends the header block.
			packetBuilder.Append(HttpEndOfLine);

			return SsdpConstants.SsdpEncoding.GetBytes(packetBuilder.ToString());
		}

		public bool HasAllHeaders(IEnumerable<string> headers)
		{
			// Names are matched as given, without upper-casing, so callers must pass upper-case
			// names as the SsdpHeaders lists do.
			return headers.All(header => ssdpHeaders.ContainsKey(header));
		}

		public bool ContainsHeader(string headerName)
		{
			return ssdpHeaders.ContainsKey(headerName.ToUpperInvariant());
		}

		public string TryGetHeaderValue(string headerName)
		{
			string result;
			ssdpHeaders.TryGetValue(headerName.ToUpperInvariant(), out result);
			// Returns null when the header is absent.
			return result;
		}

		static string CacheControlHeader(TimeSpan cacheTime)
		{
			// A two-minute cache time gives "max-age=120"; fractional seconds are printed as well.
			return string.Format(CultureInfo.InvariantCulture, CacheControlMaxAge, cacheTime.TotalSeconds);
		}

		static string GetServerNameAndVersionText(SsdpServerSettings settings)
		{
			// Produces "platform/version UPnP/1.1 product/version", with the platform and version
			// taken from the running OS.
			return string.Format(CultureInfo.InvariantCulture, "{0}/{1} UPnP/1.1 {2}/{3}",
				Environment.OSVersion.Platform,
				Environment.OSVersion.Version,
				settings.ProductName,
				settings.ProductVersion);
		}

		static string GetUniqueServiceName(SsdpServerSettings settings)
		{
			// Gives "<UDN>::<search target>"; when the description has no device UDN, the result
			// starts with "::".
			return XmlFileHelper.GetUniqueDeviceName(settings.DeviceDescription) + "::" + settings.SearchTarget;
		}

		static Uri GetXmlDescriptionFileLocation(IPEndPoint endPoint)
		{
			return new Uri("http://" + endPoint.ToString() + SsdpConstants.RelativeDescriptionFilePath);
		}

		void AddExternalLocation(IPAddress ipAddress, SsdpServerSettings serverSettings)
		{
			// The external mapping is keyed by the local address serving the description file.
			// When that address has an entry, EXTERNALLOCATION points at the mapped endpoint's
			// description URL; otherwise no header is added.
			if (serverSettings.ExternalConfigurations != null)
			{
				IPEndPoint externalIPEndPoint = null;
				if (serverSettings.ExternalConfigurations.TryGetValue(ipAddress, out externalIPEndPoint))
				{
          ssdpHeaders[SsdpHeaders.ExternalLocation] = GetXmlDescriptionFileLocation(externalIPEndPoint).ToString();
				}
			}
		}

		void AddExtraHeaders(IDictionary<string, string> extraHeaders)
		{
			if (extraHeaders != null)
			{
				foreach (var key in extraHeaders.Keys)
				{
					ssdpHeaders[key.ToUpperInvariant()] = extraHeaders[key];
				}
			}
		}
	}
}
