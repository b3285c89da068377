/*
 * Immutable event data that pairs a playback speed ratio with the Guid of its tab.
 */
using System;

namespace Client.Views.Tab.Playback;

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
