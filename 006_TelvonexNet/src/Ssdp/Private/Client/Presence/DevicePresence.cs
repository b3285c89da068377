/*
 * Per-device state: its blocking policy, when it was first seen, when it said goodbye (MaxValue
 * until a leave notification) and its last description.
 */
using System;
using System.Xml.Linq;

namespace Telvonex.Net.Ssdp.Private.Client.Presence
{
	internal class DevicePresence
	{
		public DevicePresence(IBlockingPolicy blockingPolicy, DateTime firstSeenAt)
		{
			this.BlockingPolicy = blockingPolicy;
			this.FirstSeenAt = firstSeenAt;
			this.SaidGoodByeAt = DateTime.MaxValue;
		}

		public IBlockingPolicy BlockingPolicy { get; private set; }

		public DateTime SaidGoodByeAt { get; set; }

		public DateTime FirstSeenAt { get; private set; }

		public XDocument CachedDescription { get; set; }
	}
}
