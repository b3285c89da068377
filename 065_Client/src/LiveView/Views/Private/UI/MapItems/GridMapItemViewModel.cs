/*
 * Map item that adds nothing of its own and only passes its arguments to the base constructor, so
 * it behaves exactly like the base map item.
 */
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI.MapItems
{
    public class GridMapItemViewModel : MapItemViewModelBase
    {
        public GridMapItemViewModel(LayoutItemDO layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel, IViewFrameViewModelProvider viewFrameViewModelProvider,
            IMapItemContextMenuService mapItemContextMenuService)
            : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, mapItemContextMenuService)
        {
        }
    }
}
