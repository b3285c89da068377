using System;
using System.Linq;
using Telvonex.Net.Discovery;

namespace Telvonex.Net.Ssdp.Private.Client.Presence
{
	/// <summary>
	/// Blocks description downloads for a device after repeated failures.
	/// </summary>
	internal class DeviceDescriptionDownloadPreventionPolicy
	{
		private static readonly int DownloadFailThreshold = 3;
		private static readonly TimeSpan DownloadThresholdExceededTimeout = TimeSpan.FromMinutes(10);

		private readonly ITimeSource timeSource;

		public DeviceDescriptionDownloadPreventionPolicy(ITimeSource timeSource)
		{
			this.timeSource = timeSource;
		}

		public bool IsEnforced(PolicyEvent[] eventHistorySnapshot)
		{
			// Only download outcomes count; announce and leave events are ignored.
			var downloadFailSuccesses = eventHistorySnapshot.Where(e =>
					e.Type == PolicyEventType.DownloadFailed ||
					e.Type == PolicyEventType.DownloadSuccess);

			if (!downloadFailSuccesses.Any())
			{
				return false;
			}

			// The queue is oldest first, so it is reversed to take the run of failures at the end
			// of the history that comes after the latest success, newest first.
			var latestFailedDownloads =
				downloadFailSuccesses.Reverse().TakeWhile(e => e.Type == PolicyEventType.DownloadFailed);

			// Fewer than three consecutive failures never blocks.
			if (latestFailedDownloads.Count() < DownloadFailThreshold)
			{
				return false;
			}

			var firstFailedDownload = latestFailedDownloads.Last();

			// The block lasts ten minutes from the first failure of the run; for example failures
			// at 0, 1 and 2 minutes keep it in force until the 10 minute mark.
			return this.IsTimeoutInEffect(
				firstFailedDownload.OccurredAt,
				DownloadThresholdExceededTimeout);
		}

		private bool IsTimeoutInEffect(DateTime baseTime, TimeSpan timeout)
		{
			// Is time in effect and limiting?
			return baseTime + timeout > this.timeSource.GetUtcTime();
		}
	}
}
