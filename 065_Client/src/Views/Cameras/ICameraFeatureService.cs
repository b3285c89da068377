/*
 * Has the same shape as the older camera feature service: set or unset a camera, read menu items,
 * and receive response and menu-change events. Here the menu items are typed as
 * Client.Common.UI.MenuItemViewModel through the alias.
 */
using System;
using System.Collections.Generic;

using Client.LiveView.CameraFeatures;
using Client.LiveView.Views.UI;
using Client.Common.UI;
using MenuItemViewModel = Client.Common.UI.MenuItemViewModel;

namespace Client.Views.Cameras
{
    public interface ICameraFeatureService
    {
        event EventHandler<CameraFeatureResponseEventArgs> ResponseRetrieved;

        event EventHandler<EventArgs> MenuItemsUpdated;

        IList<MenuItemViewModel> GetMenuItems();

        void SetCamera(CameraViewFrameViewModel newCameraViewFrameViewModel);

        void SetCamera(ILiveModuleViewModel newLiveModuleViewModel);

        void UnsetCamera();
    }
}
