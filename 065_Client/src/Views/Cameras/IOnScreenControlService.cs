using Client.Common.UI;
using Client.LiveView.OnScreenControl;
using Client.Views.Map;
using Client.Views.Map.Cameras;
using Client.Views.Map.AuxDevices;
using System;
using System.Collections.Generic;

namespace Client.Views.Cameras
{
    /// <summary>
    /// Supplies on-screen controls for the current live module or map device; one device at a time.
    /// </summary>
    public interface IOnScreenControlService
    {
        /// <summary>
        /// Binding for a request to provide a response to a request again about if the OSC is allowed and needed.
        /// Exposed as a property, not a callback to allow multiple requests in parallel. 
        /// </summary>
        event EventHandler<OnScreenControlResponseEventArgs> ResponseRetrieved;

        /// <summary>
        /// May fire when any value about MenuItems changes, such as number of items or what is checked.
        /// </summary>
        event EventHandler<EventArgs> MenuItemsUpdated;

        /// <summary>
        /// Menu items for the current device; the list may change, and MenuItemsUpdated reports
        /// that.
        /// </summary>
        IList<MenuItemViewModel> GetMenuItems();
        /// <summary>
        /// Each setter replaces the current device; UnsetDevice clears it.
        /// </summary>
        void SetLiveModule(ILiveModuleViewModel newLiveModuleViewModel);
        void SetCameraMapItem(MapViewModel mapViewModel, CameraMapItemViewModel cameraMapItemViewModel);
        void SetAuxDeviceMapItem(MapViewModel mapViewModel, AuxDeviceMapItemViewModel cameraMapItemViewModel);
        void UnsetDevice();
    }
}
