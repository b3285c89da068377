/*
 * Carries the layout item that navigation moved to, for event handlers.
 */
namespace Client.Views.Navigation;

using System;

using Client.Views.Data;

public class ViewNavigatedEventArgs : EventArgs
{
    public ViewNavigatedEventArgs(LayoutItem layoutItem)
    {
        LayoutItem = layoutItem;
    }

    public LayoutItem LayoutItem { get; }
}
