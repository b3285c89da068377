/*
 * Declares the sidebar view tab: a root view item, a filter and a selection setter. It also has
 * events for going back and opening a view.
 */
using System;
using Client.Views.Data;
using Client.Views.Navigation.Private;

namespace Client.Views.Navigation.Tree.Views
{
    public interface IViewNavigationViewModel : ISidebarNavigationTab
    {
        event EventHandler NavigateBackRequested;

        event EventHandler<ViewNavigatedEventArgs> NavigationRequested;

        ViewItemModel RootItem { get; set; }

        string Filter { get; set; }

        void SetSelection(LayoutItem item);
    }
}
