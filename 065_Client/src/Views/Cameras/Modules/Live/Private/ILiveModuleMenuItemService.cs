using System;
using System.Collections.Generic;
using Client.Common.UI;

namespace Client.Views.Cameras.Modules.Live.Private;

/// <summary>
/// MenuItems in the live module come from several different services (SalvoBar, MetaData,...)
/// and these menu items can depend on each other. This service provides a unified way of
/// getting the menu item for LiveModule.
/// </summary>
public interface ILiveModuleMenuItemService
{
    /// <summary>
    /// Raised when any source changes, so the menu is rebuilt as a whole.
    /// </summary>
    event EventHandler<EventArgs> MenuItemsUpdated; 
    IList<MenuItemViewModel> GetMenuItems();

    /// <summary>
    /// Sets the LiveModule whose MenuItems will provided by the service.
    /// Also subscribes to the necessary FunctionalityStates.
    /// </summary>
    /// <param name="viewModel">LiveModule whose MenuItems belongs (will be provided) to.</param>
    void SetOwner(LiveCameraViewModule viewModel);

    /// <summary>
    /// Unsubscribes from FunctionalityStates, releases the LiveModule.
    /// </summary>
    void UnsetOwner();
}
