/*
 * Combines the camera-view, stream and live-stream module contracts and adds the on-screen control
 * window view model.
 */
namespace Client.Views.Cameras
{
    using Client.Common.UI.Controls.Streaming.CameraStream;
    using Client.Views.OnScreenControl.UI;

    public interface ILiveModule : ICameraViewModule, ICameraStreamModule, ICameraLiveStreamModule
    {
        OnScreenControlWindowViewModel OnScreenControlWindowViewModel { get; set; }
    }
}
