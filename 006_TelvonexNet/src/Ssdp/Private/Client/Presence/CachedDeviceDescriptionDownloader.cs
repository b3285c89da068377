/*
 * Downloads a device's XML description and caches it per unique service name for one minute, so
 * concurrent requests for the same device share one download. GetCachedItem either keeps the
 * existing cache entry or installs a new one backed by the caller's fresh TaskCompletionSource.
 * Only a caller whose lookup reports a miss runs PerformDownloadAsync and completes that source.
 * PerformDownloadAsync tries each connection path in order and checks the device name in the
 * document against the service name. Every caller then awaits the shared task in the entry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using Telvonex.Core.Logging;
using Telvonex.Net.Discovery;
using Telvonex.Net.Ssdp.Private.Common;

namespace Telvonex.Net.Ssdp.Private.Client.Presence
{
	internal class CachedDeviceDescriptionDownloader : ICachedDeviceDescriptionDownloader
	{
		/// <summary>
		/// Measured from DownloadCompletedAt, which is set only after a successful download.
		/// </summary>
		private static readonly TimeSpan CacheTimeout = TimeSpan.FromMinutes(1);
		/// <summary>
		/// Each value holds a download task shared by every caller that asks for that service name
		/// while the entry is live.
		/// </summary>
		private readonly ConcurrentDictionary<string, DeviceDescriptionCacheItem>
			cachedDescriptions = new ConcurrentDictionary<string, DeviceDescriptionCacheItem>();

		private readonly ILog log = Log.Create("DeviceDiscovery");

		private readonly IAsyncLocalWebClient localWebClient;
		private readonly IHttpThrottler httpThrottler;
		private readonly ITimeSource timeSource;

		public CachedDeviceDescriptionDownloader(ITimeSource timeSource, IAsyncLocalWebClient localWebClient, IHttpThrottler httpThrottler)
		{
			this.timeSource = timeSource;
			this.localWebClient = localWebClient;
			this.httpThrottler = httpThrottler;
		}

		public async Task<XDocument> DownloadDescriptionAsync(
			string uniqueServiceName,
			SsdpConnectionDataHandler connectionDataHandler)
		{
			DeviceDescriptionCacheItem cacheItem;
			TaskCompletionSource<XDocument> completionSource;

			// True means the caller's completionSource now backs the cache entry, so this caller
			// must complete it on both success and failure.
			bool cacheMiss = this.GetCachedItem(uniqueServiceName, out cacheItem, out completionSource);

			if (cacheMiss)
			{
				// If the cache is empty or the item has expired then the
				// completionSource is replaced by an new one and a descriptionload
				// can be performed to fill the cache
				try
				{
					// Load the description from the device.
					XDocument description = await this.PerformDownloadAsync(uniqueServiceName, connectionDataHandler);

					// Update last downloaded timestamp and report the result to
					// those waiting on completionSource
					cacheItem.DownloadCompletedAt = this.timeSource.GetUtcTime();
					// The timestamp is set before the result is published, which starts the
					// one-minute window.
					completionSource.TrySetResult(description);
				}
				catch (Exception ex)
				{
					// Download failed! report the error to those waiting on
					// the completion source (otherwise they would hang)
					completionSource.TrySetException(ex);
				}
			}

			// Wait for download task in the cache item.
			var result = await cacheItem.DownloadTask;

			// If the download failed, the await rethrows the exception that was passed to
			// TrySetException.
			return result;
		}

		public void RemoveDownloadedDescription(string uniqueServiceName)
		{
			DeviceDescriptionCacheItem item;
			// Only the entry is dropped; a download in flight still completes for its own waiters,
			// and the next request starts a new download.
			this.cachedDescriptions.TryRemove(uniqueServiceName, out item);
		}

		private bool GetCachedItem(
			string uniqueServiceName,
			out DeviceDescriptionCacheItem item,
			out TaskCompletionSource<XDocument> completionSource)
		{
			bool wasCreated = false;
			// Out parameters cannot be captured by lambdas, so the local copy is what the
			// AddOrUpdate delegates use.
			completionSource = new TaskCompletionSource<XDocument>();
			var tempCompletionSource = completionSource;
			item =
				this.cachedDescriptions.AddOrUpdate(
					uniqueServiceName,
					id =>
						{
							this.log.Trace("Device Description cache miss for {0}.", uniqueServiceName);
							wasCreated = true;
							return new DeviceDescriptionCacheItem(tempCompletionSource.Task);
						},
					(id, oldValue) =>
						{
							// A faulted entry is replaced whatever its age, so a failed download
							// is retried on the next request.
							if (oldValue.DownloadTask.IsFaulted)
							{
								this.log.Debug("Device Description cache empty due to errors for {0}.", uniqueServiceName);
								wasCreated = true;
								return new DeviceDescriptionCacheItem(tempCompletionSource.Task);
							}

							// An entry whose download is still running has the MinValue timestamp,
							// counts as not expired, and is returned, so the caller joins the
							// running download.
							if (!this.HasExpired(oldValue.DownloadCompletedAt, CacheTimeout))
							{
								// Cache item is fine
								this.log.Trace(
									"Device Description cache hit for {0} expires at ({1}).",
									uniqueServiceName,
									oldValue.DownloadCompletedAt + CacheTimeout);
								return oldValue;
							}

							this.log.Trace("Device Description cache expired for {0}.", uniqueServiceName);
							wasCreated = true;
							return new DeviceDescriptionCacheItem(tempCompletionSource.Task);
						});
			return wasCreated;
		}

		private bool HasExpired(DateTime downloadCompletedAt, TimeSpan timeout)
		{
			// MinValue means no successful download has finished yet, which is never treated as
			// expired.
			if (downloadCompletedAt == DateTime.MinValue)
			{
				return false;
			}

			// Example: a download completed at 12:00:00 expires at 12:01:00 exactly, because the
			// comparison is inclusive.
			return downloadCompletedAt + timeout <= this.timeSource.GetUtcTime();
		}

		private async Task<XDocument> PerformDownloadAsync(string uniqueServiceName, SsdpConnectionDataHandler connectionDataHandler)
		{
			// Paths are tried in the returned order and the first success ends the loop.
			IList<SsdpDeviceConnectionInfo> connections = connectionDataHandler.GetSortedConnectionPaths();

			XDocument deviceDescription = null;

			IList<Exception> exceptions = new List<Exception>();

			foreach (SsdpDeviceConnectionInfo connection in connections)
			{
				try
				{
					XDocument result = await this.GetXmlDescriptionAsync(uniqueServiceName, connection);

					deviceDescription = result;
					// This flag records which path delivered the description.
					connection.IsDescriptionDownloadSuccessful = true;

					// Download successfull; no need to loop any more
					break;
				}
				catch (WebException ex)
				{
					exceptions.Add(ex);
				}
				catch (InvalidOperationException ex)
				{
					exceptions.Add(ex);
				}
			}

			// Null means every path threw a handled exception, or there were no paths, which gives
			// an AggregateException with no inner exceptions. Other exception types, such as a
			// parse error, leave the loop at once.
			if (deviceDescription == null)
			{
				throw new AggregateException("Failed to download XmlDeviceDescription", exceptions);
			}

			return deviceDescription;
		}

		private async Task<XDocument> GetXmlDescriptionAsync(string uniqueServiceName, SsdpDeviceConnectionInfo connection)
		{
			// Keeps the scheme, port and path of the advertised location but uses the remote IP
			// address as the host. The request is bound to the local receiving address with port
			// 0, so the operating system picks the local port.
			var uriBuilder = new UriBuilder(connection.XmlDescriptionLocation)
				{
					Host = connection.RemoteIPAddress.Address.ToString()
				};

			// Do the GET in the system, via a HttpThrottler.
			string resultString = await this.httpThrottler.ThrottleAsync(() => this.localWebClient.DownloadStringTaskAsync(uriBuilder.Uri, new IPEndPoint(connection.LocalReceivingIPAddress.Address, 0)));
			// Malformed XML throws here and is not caught by PerformDownloadAsync.
			XDocument xmlDescription = XDocument.Parse(resultString);

			// Check if the description match the claimed by the device
			// present in the uniqueSerivceName (USN).
			string uniqueDeviceName = XmlFileHelper.GetUniqueDeviceName(xmlDescription);
			// Example: the USN "uuid:abc::upnp:rootdevice" starts with the UDN "uuid:abc", so it
			// matches. The check is ordinal and case-sensitive.
			if (!MatchingUniqueServiceName(uniqueServiceName, uniqueDeviceName))
			{
				this.log.Debug(
					"UniqueDeviceName is not in ServiceName. \nUDN: {0}. \nUSN: {1}",
					uniqueDeviceName,
					uniqueServiceName);
				throw new InvalidOperationException("XmlDeviceDescription does not match the excepted content for the device.");
			}

			return xmlDescription;
		}

		private static bool MatchingUniqueServiceName(string uniqueServiceName, string uniqueDeviceName)
		{
			// A missing or empty device name counts as a mismatch, so the download is rejected.
			if (string.IsNullOrEmpty(uniqueDeviceName))
			{
				// Cannot be sure that they match. Assuming not
				return false;
			}

			return uniqueServiceName.StartsWith(uniqueDeviceName, StringComparison.Ordinal);
		}
	}
}
