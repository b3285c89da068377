/*
 * Names the SSDP header fields and notification subtypes, and lists the headers each packet kind
 * must carry for SsdpPacketParser to accept it.
 */
namespace Telvonex.Net.Ssdp.Private.Common
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	static class SsdpHeaders
	{
		/// <summary>
		/// All names are upper case because SsdpPacket stores its keys upper-cased and
		/// HasAllHeaders compares these lists without converting them.
		/// </summary>
		public const string CacheControl = "CACHE-CONTROL";
		public const string Date = "DATE";
		public const string Extension = "EXT";
		public const string Host = "HOST";
		public const string Location = "LOCATION";
		public const string ExternalLocation = "EXTERNALLOCATION";
		public const string MandatoryExtension = "MAN";
		public const string MaxResponseTime = "MX";
		public const string NotificationType = "NT";
		public const string NotificationTypeSub = "NTS";
		public const string ServerNameAndVersion = "SERVER";
		public const string SearchTarget = "ST";
		public const string UniqueServiceName = "USN";
		public const string LeaveNotificationSubType = "ssdp:byebye";
		public const string AnnounceNotificationSubType = "ssdp:alive";
		/// <summary>
		/// The surrounding quotes are part of the string, so the MAN value is written with its
		/// quotes.
		/// </summary>
		public const string SsdpDiscoverExtension = "\"ssdp:discover\"";

		/// <summary>
		/// Each property builds a fresh list on every read, so each caller gets its own read-only
		/// collection.
		/// </summary>
		public static ReadOnlyCollection<string> RequiredResponsePacketHeader
		{
			get
			{
				return new ReadOnlyCollection<string>(new List<string>
					{
						Location, CacheControl, Date, Extension,
						ServerNameAndVersion, SearchTarget, UniqueServiceName
					});
			}
		}

		public static ReadOnlyCollection<string> RequiredNotificationPacketHeaders
		{
			get
			{
				return new ReadOnlyCollection<string>(new List<string>
					{
						Host, UniqueServiceName, Location, NotificationTypeSub,
						NotificationType
					});
			}
		}

		public static ReadOnlyCollection<string> RequiredSearchPacketHeaders
		{
			get
			{
				return new ReadOnlyCollection<string>(new List<string>
					{
						Host, MandatoryExtension, MaxResponseTime, SearchTarget
					});
			}
		}
	}
}
