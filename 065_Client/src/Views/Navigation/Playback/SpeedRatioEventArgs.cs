/*
 * Event data carrying a playback speed ratio and the tab it applies to.
 */
using System;

namespace Client.Views.Navigation.Playback
{
	public class SpeedRatioEventArgs : EventArgs
	{

		public SpeedRatioEventArgs(double ratio, Guid tabId)
		{
			TabId = tabId;
			Ratio = ratio;
		}
		public Guid TabId { get; }
        
        public double Ratio { get; }
    }
}
