/*
 * Declares the view tree of the basic navigation: a root view item, a filter, a selection and an
 * add-view button model. It also has events for going back, opening a view and double-clicking.
 * ClearNavigation is declared apart from ClearSelection.
 */
using System;
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using Client.Views.Data;
using Client.Views.Navigation.Private;

namespace Client.Views.Navigation.Basic.Views
{
    public interface IViewNavigationViewModel : IViewModelBase, INotifyPropertyChanged
    {
        event EventHandler NavigateBackRequested;

        event EventHandler<ViewNavigatedEventArgs> NavigationRequested;

        event EventHandler<DoubleClickEventArgs> DoubleClick;

        ViewItemModel RootItem { get; set; }

        bool IsSelected { get; set; }

        string Filter { get; set; }

        AddViewButtonViewModel AddButtonViewModel { get; }

        void SetSelection(LayoutItem item);
        void ClearSelection();

        void ClearNavigation();

        void SelectNext();
        void SelectPrevious();
    }
}
