/*
 * View frame control that can pause streaming and exposes a nested child control.
 */
namespace Client.LiveView.Views.UI
{
    public interface IViewFrameControl
    {
        bool IsStreamingPaused { get; set; }
        IViewFrameControl ChildViewFrameControl { get; }
        void InitViewFrame();
    }
}
