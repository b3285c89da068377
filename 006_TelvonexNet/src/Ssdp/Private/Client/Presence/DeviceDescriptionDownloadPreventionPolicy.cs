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
		private static readonly int DownloadFailThreadhold = 3;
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

			// The queue is oldest first, so this takes the run of failures at the start of the
			// history that comes before any success.
			var failedEventsWithOutErrors =
				downloadFailSuccesses.TakeWhile(e => e.Type == PolicyEventType.DownloadFailed);

			// Fewer than three consecutive failures never blocks.
			if (failedEventsWithOutErrors.Count() < DownloadFailThreadhold)
			{
				return false;
			}

			var firstEventWithoutErrors = failedEventsWithOutErrors.First();

			// The block lasts ten minutes from the first failure of the run; for example failures
			// at 0, 1 and 2 minutes keep it in force until the 10 minute mark.
			return this.IsTimeoutInEffect(
				firstEventWithoutErrors.OccuredAt,
				DownloadThresholdExceededTimeout);
		}

		private bool IsTimeoutInEffect(DateTime baseTime, TimeSpan timeout)
		{
			// Is time in effect and limiting?
			return baseTime + timeout > this.timeSource.GetUtcTime();
		}
	}
}
