/*
 * Builds context-menu items for a given view frame view model, with a separate check for whether
 * it has any items.
 */
using System.Collections.Generic;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI
{
    public interface IMapItemContextMenuService
    {
        IList<MenuItemViewModel> CreateMenuItems(IViewFrameViewModel viewFrameViewModel);
        bool HasItems(IViewFrameViewModel viewFrameViewModel);
    }
}
