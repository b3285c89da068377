/*
 * Carries the layout item behind a hot spot to event handlers.
 */
namespace Client.Views.Navigation;

using System;

using Client.Views.Data;

public class HotSpotEventArgs : EventArgs
{
    public HotSpotEventArgs(LayoutItem item)
    {
        LayoutItem = item;
    }

    public LayoutItem LayoutItem { get; }
}
