/*
 * Supplies context-menu items for whichever camera view frame is currently set, and signals
 * through an event when those items are updated.
 */
using System;
using System.Collections.Generic;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI
{
    public interface ICameraContextMenuService
    {
        event EventHandler<EventArgs> MenuItemsUpdated;

        IList<MenuItemViewModelBase> GetMenuItems();
        void SetCamera(CameraViewFrameViewModel newCameraViewFrameViewModel);
        void UnsetCamera();
    }
}
