using System;
using System.Collections.Generic;

using Telvonex.UI.Mvvm;
using Client.Common.UI;

namespace Client.Views.Cameras.Private.Modules.Live
{
    /// <summary>
    /// Menu items for a live module; only one owner at a time.
    /// </summary>
    public interface ILiveModuleMenuItemService
    {
        /// <summary>
        /// May fire when any value about MenuItems changes, such as number of items or what is checked.
        /// </summary>
        event EventHandler<EventArgs> MenuItemsUpdated;

        /// <summary>
        /// Items for the current owner; SetOwner comes first.
        /// </summary>
        IList<MenuItemViewModel> GetMenuItems();

        /// <summary>
        /// Method for setting the current owner of this service. 
        /// to allow fetching all information needed for the various menu item options.
        /// </summary>
        void SetOwner(ILiveModuleViewModel viewModel);

        /// <summary>
        /// Method for unsetting the current owner of this service. 
        /// to free up for another owner.
        /// </summary>
        void UnsetOwner();
    }
}
