/*
 * Event data naming the flyout that a close request targets.
 */
using System;

namespace Client.Common.Flyout.Private
{
	public class CloseFlyoutEventArgs : EventArgs
	{
		public CloseFlyoutEventArgs(FlyoutId flyoutId)
		{
			this.FlyoutId = flyoutId;
		}

		public FlyoutId FlyoutId { get; private set; }
	}
}
