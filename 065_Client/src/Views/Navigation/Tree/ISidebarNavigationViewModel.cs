using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.Cameras.Data;
using Client.Views.Data;

namespace Client.Views.Navigation.Tree
{

    /// <summary>
    /// Interface for sidebar navigation """ViewModel"""
    /// </summary>
    public interface ISidebarNavigationViewModel
    {
        /// <summary>
        /// Sidebar host: manages its tabs and the selection of views and cameras.
        /// </summary>
        event EventHandler NavigateBackRequested;

        event EventHandler<DoubleClickEventArgs> DoubleClick;

        event EventHandler<ViewNavigatedEventArgs> ViewNavigationRequested;

        event EventHandler<CameraNavigatedEventArgs> CameraNavigationRequested;

        /// <summary>
        /// Null means the lists are not limited to one server.
        /// </summary>
        ServerId? FilterOnServerId { get; set; }

        bool IsShowingCameras { get; set; }

        ViewItemModel RootItem { get; set; }

        IConcurrentObservableCollection<CameraItemModel> Cameras { get; set; }

        /// <summary>
        /// Read-only; it follows whichever tab was selected through SetTabSelection.
        /// </summary>
        bool IsViewTabSelected { get; }

        /// <summary>
        /// Adds a view/camera tab
        /// </summary>
        /// <param name="item">Item to add</param>
        void AddTab(SidebarNavigationItem item);

        /// <summary>
        /// Sets the currently selected tab
        /// </summary>
        /// <param name="tab">Tab to select</param>
        void SetTabSelection(ISidebarNavigationTab tab);

        /// <summary>
        /// Gets all sidebar tabs
        /// </summary>
        /// <returns>Sidebar navigation items/tabs</returns>
        IConcurrentObservableCollection<SidebarNavigationItem> GetAllTabs();

        /// <summary>
        /// Sets the currently selected view
        /// </summary>
        /// <param name="item">View to select</param>
        void SetViewSelection(LayoutItem item);

        /// <summary>
        /// Sets the currently selected camera
        /// </summary>
        /// <param name="item">Camera to select</param>
        void SetCameraSelection(CameraModel item);

        /// <summary>
        /// Navigates to next camera in line from the currently selected camera
        /// 
        /// </summary>
        void NavigateToNextCamera();

        /// <summary>
        /// Navigates to previous camera in line from the currently selected camera
        /// </summary>
        void NavigateToPreviousCamera();
    }
}
