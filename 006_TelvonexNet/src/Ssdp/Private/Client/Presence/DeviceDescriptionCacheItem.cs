/*
 * Pairs a shared description download task with its completion time; MinValue means no successful
 * completion yet.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Telvonex.Net.Ssdp.Private.Client.Presence
{
	internal class DeviceDescriptionCacheItem
	{
		public DeviceDescriptionCacheItem(Task<XDocument> downloadTask)
		{
			this.DownloadTask = downloadTask;
			this.DownloadCompletedAt = DateTime.MinValue;
		}

		public Task<XDocument> DownloadTask { get; private set; }

		public DateTime DownloadCompletedAt { get; set; }
	}
}
