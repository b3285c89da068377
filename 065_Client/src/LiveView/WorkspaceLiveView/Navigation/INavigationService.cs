/*
 * Navigates live view either to a camera or to a layout item.
 */
using Client.Common.Cameras.Data;
using Client.LiveView.Views.Data;

namespace Client.LiveView.WorkspaceLiveView.Navigation
{
    public interface INavigationService
    {
        void Navigate(CameraModel camera);
        void Navigate(LayoutItem layoutItem);
    }
}
