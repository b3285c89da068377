/*
 * Builds the context-menu item view models for one layout item, with the result shaped by the
 * given command options.
 */
namespace Client.Application.ViewNavigation.Private
{
    using System.Collections.Generic;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.UI;
    using Commands;

    public interface IViewContextMenuService
    {
        IEnumerable<MenuItemViewModelBase> CreateMenuItems(
            LayoutItemDO layoutItem,
            CommandOptions commandOptions);
    }
}
