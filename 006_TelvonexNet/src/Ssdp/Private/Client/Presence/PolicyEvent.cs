/*
 * Holds one entry of a device's policy history: the event's type and the time it occurred.
 */
using System;

namespace Telvonex.Net.Ssdp.Private.Client.Presence
{
	internal class PolicyEvent
	{
		public PolicyEvent(PolicyEventType policyEventType, DateTime occurredAt)
		{
			this.OccurredAt = occurredAt;
			this.Type = policyEventType;
		}

		public DateTime OccurredAt { get; private set; }

		public PolicyEventType Type { get; private set; }
	}
}
