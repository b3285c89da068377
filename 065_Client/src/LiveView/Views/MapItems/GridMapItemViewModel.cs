/*
 * View model for a map item that shows an empty grid frame, with no state or behaviour of its own.
 */
using Client.LiveView.OnScreenControl;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Private.UI;
using Client.LiveView.Views.UI;
using System;
using Client.Views.Settings;

namespace Client.LiveView.Views.MapItems
{
    /// <summary>
    /// ViewModel for a map item in a map view displaying an empty grid
    /// </summary>
    public class GridMapItemViewModel : MapItemViewModelBase
    {
        /// <summary>
        /// Forwards every argument unchanged to MapItemViewModelBase; adding a dependency means
        /// extending this list and the base call together.
        /// </summary>
        public GridMapItemViewModel(LayoutItem layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel,
            IViewFrameViewModelProvider viewFrameViewModelProvider, IMapItemContextMenuService mapItemContextMenuService,
            ILiveViewUserSettings liveViewUserSettings, Func<IOldOnScreenControlService> onScreenControlServiceProvider) : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, mapItemContextMenuService, liveViewUserSettings, onScreenControlServiceProvider){ }
    }
}
