/*
 * Carries the layout item of a full screen window that has closed, for handlers of that close
 * event.
 */
using System;
using Client.LiveView.Views.Data;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    public class FullScreenWindowClosedEventArgs : EventArgs
    {
        public FullScreenWindowClosedEventArgs(LayoutItem layoutItem)
        {
            LayoutItem = layoutItem;
        }

        public LayoutItem LayoutItem { get; private set; }
    }
}
