/*
 * Keeps a bounded, timestamped history of one device's notifications and download results. It
 * decides blocking by passing a snapshot of that history to the download prevention policy.
 */
using System.Collections.Concurrent;
using Telvonex.Net.Discovery;

namespace Telvonex.Net.Ssdp.Private.Client.Presence
{
	internal class DisruptiveBehaviorBlockingPolicy : IBlockingPolicy
	{
		private static readonly int MaxEventCount = 30;

		private readonly ConcurrentQueue<PolicyEvent> eventHistory = new ConcurrentQueue<PolicyEvent>();
		private readonly ITimeSource timeSource;
		private readonly DeviceDescriptionDownloadPreventionPolicy downloadPreventionPolicy;

		public DisruptiveBehaviorBlockingPolicy(ITimeSource timeSource)
		{
			this.timeSource = timeSource;
			this.downloadPreventionPolicy = new DeviceDescriptionDownloadPreventionPolicy(timeSource);
		}

		public void ReportNotification(PolicyEventType eventType)
		{
			var newEvent = new PolicyEvent(eventType, this.timeSource.GetUtcTime());

			this.eventHistory.Enqueue(newEvent);

			// Cleanup queue if too big
			if (this.eventHistory.Count >= MaxEventCount)
			{
				PolicyEvent policyEvent;
				// The oldest event is dropped once the count reaches 30, so in single-threaded use
				// the queue holds at most 29 events.
				this.eventHistory.TryDequeue(out policyEvent);
			}
		}

		public bool IsEnforced()
		{
			// The array fixes the history for the policy's repeated enumerations while new reports
			// keep arriving.
			PolicyEvent[] eventSnapshot = this.eventHistory.ToArray();

			return this.downloadPreventionPolicy.IsEnforced(eventSnapshot);
		}
	}
}
