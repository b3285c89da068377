using System;
using System.Collections.Generic;
using Client.Common.UI;

namespace Client.Views.OnScreenControl;

/// <summary>
/// Provides the Command and ViewModel- elements for the Web map menu items. Sends an event
/// when responses of the Web map services were retrieved.
/// </summary>
public interface IOnScreenControlWebMapItemService
{
    /// <summary>
    /// Raised after web map services respond and items change.
    /// </summary>
    event EventHandler<EventArgs> MenuItemsUpdated;
    event EventHandler<OnScreenControlResponseEventArgs> ResponseRetrieved;

    /// <summary>
    /// Start before reading menu items; Stop releases the subscriptions.
    /// </summary>
    void Start();

    void Stop();

    /// <summary>
    /// For use by the parent ViewModel
    /// </summary>
    /// <returns>Returns collection of OnScreenControl WebMap menu items.</returns>
    IList<MenuItemViewModel> GetMenuItems();
}
