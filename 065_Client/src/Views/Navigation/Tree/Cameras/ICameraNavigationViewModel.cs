/*
 * Declares the sidebar camera tab: a filterable list of camera items whose selection can be set,
 * cleared or stepped. It raises NavigationRequested for a camera.
 */
using System;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.Cameras.Data;

namespace Client.Views.Navigation.Tree.Cameras
{
    public interface ICameraNavigationViewModel : ISidebarNavigationTab
    {
        event EventHandler<CameraNavigatedEventArgs> NavigationRequested;

        IConcurrentObservableCollection<CameraItemModel> Cameras { get; set; }

        string Filter { get; set; }

        void SetSelection(CameraModel item);

        void ClearSelection();

        void SelectNext();
        void SelectPrevious();
    }
}
