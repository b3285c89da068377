/*
 * Shows and hides on-screen drop areas for a dragged object.
 */
namespace Client.LiveView.WorkspaceLiveView.Monitor
{
    public interface IDropViewOnScreenService
    {
        void ShowDropAreas(object dropData);

        void HideDropAreas();
    }
}
