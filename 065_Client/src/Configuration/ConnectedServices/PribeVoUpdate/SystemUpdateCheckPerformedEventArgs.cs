/*
 * Carries the time of a completed update check to subscribers of the check-performed event.
 */
using System;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
	public class SystemUpdateCheckPerformedEventArgs : EventArgs
	{
		public SystemUpdateCheckPerformedEventArgs(DateTime checkTime)
		{
			CheckTime = checkTime;
		}

		public DateTime CheckTime { get; private set; }
	}
}
