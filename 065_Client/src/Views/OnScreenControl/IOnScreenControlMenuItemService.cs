using System;
using System.Collections.Generic;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Management.Common.Devices;
using Client.Views.Cameras.Modules.Live;
using Client.Views.Map;
using Telvonex.UI.Mvvm;

namespace Client.Views.OnScreenControl;

/// <summary>
/// The source for the Contextmenus in OnScreenControl, WebMap and DeviceExtension.
/// This service sends events for all provided MenuItems, which corresponds to the
/// Responses of the service calls. This ensures, that all MenuItems are updated,
/// once all services have responded.
/// </summary>
public interface IOnScreenControlMenuItemService
{
    /// <summary>
    /// Raised per service response; MenuItemsUpdated follows once menu items change.
    /// </summary>
    event EventHandler<OnScreenControlResponseEventArgs> ResponseRetrieved;
    event EventHandler<EventArgs> MenuItemsUpdated;

    /// <summary>
    /// Camera whose menu items are built.
    /// </summary>
    CameraModel Camera { get; set; }

    /// <summary>
    /// Gets a list of MenuItems for all saved (Camera) devices.
    /// </summary>
    IList<MenuItemViewModel> GetMenuItems();

    /// <summary>
    /// Sets the LiveModule of the camera to show the Ptz-controls. 
    /// </summary>
    /// <param name="model">Currently shown LiveViewModel.</param>
    /// <param name="hostViewModel">Host of ModuleViewModel.</param>
    /// <param name="cameraModel">Camera corresponding to Module.</param>
    void SetLiveModule(ILiveCameraViewModule model, IViewModelBase hostViewModel, CameraModel cameraModel);

    /// <summary>
    /// Sets the viewmodels and selected item of the WebMap. 
    /// </summary>
    /// <param name="mapViewModel">Current map viewmodel.</param>
    /// <param name="cameraModel"> cameraModel which belongs to the menu item.</param>
    void SetCameraMapItem(MapViewModel mapViewModel, CameraModel cameraModel);

    /// <summary>
    /// Sets the viewmodels and selected item of the WebMap. 
    /// </summary>
    /// <param name="mapViewModel">Current map viewmodel.</param>
    /// <param name="deviceModel"> The Aux device which belongs to the menu item.</param>
    void SetAuxDeviceMapItem(MapViewModel mapViewModel, DeviceModel deviceModel);

    /// <summary>
    /// Signals changes of the selected device in ContextMenus. 
    /// </summary>
    void UnsetDevice();

    /// <summary>
    /// Updates the FeatureStates of the selected CameraModel and its webserver.
    /// </summary>
    System.Threading.Tasks.Task UpdateFeatureStatesAsync();

    /// <summary>
    /// Subscribes to RequestNotifications of Cameras in the OnScreenControlsCache. 
    /// Necessary for Tour toggling.
    /// </summary>
    void SubscribeToOnScreenControlsCacheEvent();

    /// <summary>
    /// Unsubscribes to RequestNotifications of Cameras in the OnScreenControlsCache. 
    /// Necessary for Tour toggling.
    /// </summary>
    void UnsubscribeToOnScreenControlsCacheEvent();
}
