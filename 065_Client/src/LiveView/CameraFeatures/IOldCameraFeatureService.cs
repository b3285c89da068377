/*
 * Defines a camera feature service: callers point it at a camera through either SetCamera overload
 * or clear it with UnsetCamera, read its menu items as MenuItemViewModelBase, and listen for
 * retrieved responses and menu item changes.
 */
using Client.LiveView.Views.UI;
using Client.Views.Cameras;
using System;
using System.Collections.Generic;

namespace Client.LiveView.CameraFeatures
{
    public interface IOldCameraFeatureService
    {
        event EventHandler<CameraFeatureResponseEventArgs> ResponseRetrieved;

        event EventHandler<EventArgs> MenuItemsUpdated;

        IList<MenuItemViewModelBase> GetMenuItems();

        void SetCamera(CameraViewFrameViewModel newCameraViewFrameViewModel);

        void SetCamera(ILiveModuleViewModel newLiveModuleViewModel);

        void UnsetCamera();
    }
}
