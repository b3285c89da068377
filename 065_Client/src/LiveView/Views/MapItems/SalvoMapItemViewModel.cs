/*
 * Map item view model that adds no behaviour to MapItemViewModelBase, so a single click sets the
 * hotspot at once and a double click navigates.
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
    public class SalvoMapItemViewModel : MapItemViewModelBase
    {
        /// <summary>
        /// Every dependency passes unchanged to the base, which resolves the on-screen control
        /// service from the provider and builds the navigate command.
        /// </summary>
        public SalvoMapItemViewModel(LayoutItem layoutItem,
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
