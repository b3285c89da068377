/*
 * Two overloads build context menu items, one for a layout item and one for a camera, and both
 * take CommandOptions.
 */
using System.Collections.Generic;
using Client.Application.ViewNavigation.Commands;
using Client.Common.Cameras.Data;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;

namespace Client.Application.ViewNavigation
{
    public interface IViewContextMenuService
    {
        IEnumerable<MenuItemViewModelBase> CreateMenuItems(LayoutItem layoutItem, CommandOptions commandOptions);

        IEnumerable<MenuItemViewModelBase> CreateMenuItems(CameraModel camera, CommandOptions commandOptions);
    }
}
