/*
 * Navigation contract for a monitor window: settable Owner and Views, the selected layout item and
 * group layout item, and moves to an item or camera, to first, last, next or previous view, and to
 * root, group or parent. It also has a ViewNavigated event and explicit subscribe and unsubscribe
 * calls.
 */
using System;
using Client.Application.Workspace;
using Client.Common.Cameras.Data;
using Client.LiveView.Views.Data;
using System.Collections.ObjectModel;
using System.Windows;

namespace Client.Application.ViewNavigation
{
    public interface IMonitorViewNavigationService
    {
        event EventHandler<ViewNavigatedEventArgs> ViewNavigated;

        ObservableCollection<IViewFrameIconViewModel> Views { get; set; }

        LayoutItem SelectedLayoutItem { get; }

        LayoutItem SelectedGroupLayoutItem { get; }

        Window Owner { get; set; }

        void UpdateSelection(LayoutItem layoutItem);

        void Navigate(LayoutItem layoutItem);

        void NavigateToFirst();

        void NavigateToLast();

        void NavigateToNextView();

        void NavigateToPreviousView();

        void Navigate(CameraModel camera);

        void ShowRoot(LayoutItem layoutItem = null);

        void ShowGroup();

        void ShowParent();

        bool CanShowParent();

        void SubscribeToEvents();

        void UnSubscribeToEvents();
    }
}
