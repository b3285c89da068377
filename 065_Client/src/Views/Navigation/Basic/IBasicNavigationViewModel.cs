/*
 * Declares the basic navigation panel, which holds a view tree and a camera list side by side. The
 * view tree is RootItem plus a nested IViewNavigationViewModel, and IsShowingCameras is a flag
 * between the two parts. View and camera navigation events are exposed on this one interface, so a
 * host can subscribe in one place. Selection setters and next/previous stepping complete the
 * contract.
 */
using System;
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.Cameras.Data;
using Client.Views.Data;
using Client.Views.Navigation.Basic.Views;

namespace Client.Views.Navigation.Basic
{
    /// <summary>
    /// Interface for the basic navigation, aka the new navigation which has been implemented to replace the dated one.
    /// </summary>
    public interface IBasicNavigationViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Plain EventHandler with no payload, unlike the view and camera navigation events, which
        /// carry their target in event args.
        /// </summary>
        event EventHandler NavigateBackRequested;

        event EventHandler< DoubleClickEventArgs > DoubleClick;

        event EventHandler<ViewNavigatedEventArgs> ViewNavigationRequested;

        event EventHandler<CameraNavigatedEventArgs> CameraNavigationRequested;

        ViewItemModel RootItem { get; set; }

        IConcurrentObservableCollection< CameraItemModel > Cameras { get; set; }

        bool IsSearchOpen { get; set; }

        IViewNavigationViewModel ViewNavigationViewModel { get; set; }

        bool IsShowingCameras { get; set; }

        bool IsViewNavigationEnabled { get; set; }

        void SetViewSelection(LayoutItem item);

        void SetCameraSelection(CameraModel item);

        void SelectNext();

        void SelectPrevious();
    }
}
