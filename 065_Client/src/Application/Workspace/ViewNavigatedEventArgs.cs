/*
 * Carries the layout item navigated to, with an optional screen and the original source of the
 * navigation. Both optional values default to null.
 */
using System;
using Client.Common.UI;
using Client.LiveView.Views.Data;

namespace Client.Application.Workspace
{
    public class ViewNavigatedEventArgs : EventArgs
    {
        public ViewNavigatedEventArgs(LayoutItem layoutItem, Screen screen = null, object originalSource = null)
        {
            LayoutItem = layoutItem;
            NavigatedScreen = screen;
            OriginalSource = originalSource;
        }

        public Screen NavigatedScreen { get; }
        public LayoutItem LayoutItem { get; }
        public object OriginalSource { get; }
    }
}
