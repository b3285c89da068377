/*
 * Map item for a salvo layout entry. It passes every constructor argument to MapItemViewModelBase
 * and adds no members, so all of its behaviour comes from that base class.
 */
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI.MapItems
{
    public class SalvoMapItemViewModel : MapItemViewModelBase
    {
        public SalvoMapItemViewModel(LayoutItemDO layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel, IViewFrameViewModelProvider viewFrameViewModelProvider, IMapItemContextMenuService mapItemContextMenuService) :
            base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, mapItemContextMenuService)
        {
        }
    }
}
