/*
 * Factory for view frame view models, with a check of whether a layout item is supported.
 */
using Client.LiveView.Views.Data;

namespace Client.LiveView.Views.UI
{
    public interface IViewFrameViewModelProvider
    {
        IViewFrameViewModel Create(LayoutItem layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel);
        bool CanCreate(LayoutItem layoutItem);
    }
}
