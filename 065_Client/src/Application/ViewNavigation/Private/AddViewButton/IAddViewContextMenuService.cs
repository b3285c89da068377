/*
 * Builds context menu item view models for adding views, given CommandOptions.
 */
using System.Collections.Generic;
using Client.Application.ViewNavigation.Commands;
using Client.LiveView.Views.UI;

namespace Client.Application.ViewNavigation.Private.AddViewButton
{
    public interface IAddViewContextMenuService
    {
        IEnumerable<MenuItemViewModelBase> CreateMenuItems(CommandOptions commandOptions);
    }
}
