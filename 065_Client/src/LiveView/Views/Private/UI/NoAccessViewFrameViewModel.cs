/*
 * Defines a view frame model that adds no state or behaviour of its own, so it acts exactly like
 * ViewFrameViewModel under a distinct type.
 */
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Views.Settings;

namespace Client.LiveView.Views.Private.UI
{
    public class NoAccessViewFrameViewModel : ViewFrameViewModel
    {
        /// <summary>
        /// Every argument goes to the base constructor unchanged; the body is empty.
        /// </summary>
        public NoAccessViewFrameViewModel(LayoutItem layoutItem,
            IViewFrameViewModel parentViewModel,
            IViewPageViewModel viewPageViewModel,
            IViewFrameViewModelProvider viewFrameViewModelProvider,
            ILiveViewUserSettings liveViewUserSettings)
            : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, liveViewUserSettings)
        {
        }               
    }
}
