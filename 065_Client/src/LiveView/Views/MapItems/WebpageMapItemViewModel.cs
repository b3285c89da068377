/*
 * Map item view model that uses MapItemViewModelBase unchanged, including its context menu built
 * from both menu sources.
 */
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Private.UI;
using Client.LiveView.Views.UI;
using System;
using Client.LiveView.OnScreenControl;
using Client.Views.Settings;

namespace Client.LiveView.Views.MapItems
{
    public class WebpageMapItemViewModel : MapItemViewModelBase
    {
        /// <summary>
        /// All arguments go straight to the base constructor; the class keeps no state of its own,
        /// so loading, unloading and click handling follow the base class.
        /// </summary>
        public WebpageMapItemViewModel(LayoutItem layoutItem,
                                       IViewFrameViewModel parentViewModel,
                                       IViewPageViewModel viewPageViewModel,
                                       IViewFrameViewModelProvider viewFrameViewModelProvider,
                                       IMapItemContextMenuService mapItemContextMenuService,
                                       ILiveViewUserSettings liveViewUserSettings,
                                       Func<IOldOnScreenControlService> onScreenControlServiceProvider)
            : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, mapItemContextMenuService, liveViewUserSettings, onScreenControlServiceProvider)
        {
        }
    }
}
