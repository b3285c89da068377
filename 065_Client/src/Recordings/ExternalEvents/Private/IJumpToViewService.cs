/*
 * Declares operations on a navigation tab: showing a layout item's view, showing a blank view with
 * a message, and clearing the view selection.
 */
using Client.Views.Data;
using Client.Views.Tab;

namespace Client.Recordings.ExternalEvents.Private
{
    internal interface IJumpToViewService
    {
        void ShowView(NavigationTabViewModelBase navigationTabViewModelBase, LayoutItem layoutItem);
        void ShowBlankView(NavigationTabViewModelBase navigationTabViewModelBase, string message);
        void ClearViewSelection(NavigationTabViewModelBase navigationTabViewModelBase);
    }
}
