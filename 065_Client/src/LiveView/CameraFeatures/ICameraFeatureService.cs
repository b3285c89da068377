/*
 * Contract that takes and releases a camera view frame, supplies feature menu items, and raises
 * events when those items change or a feature response arrives.
 */
using System;
using System.Collections.Generic;
using Client.LiveView.CameraFeatures.Private;
using Client.LiveView.Views.UI;

namespace Client.LiveView.CameraFeatures
{
    public interface ICameraFeatureService
    {
        event EventHandler<CameraFeatureResponseEventArgs> ResponseRetrieved;

        event EventHandler<EventArgs> MenuItemsUpdated;

        IList<MenuItemViewModelBase> GetMenuItems();

        void SetCamera(CameraViewFrameViewModel newCameraViewFrameViewModel);

        void UnsetCamera();
    }
}
