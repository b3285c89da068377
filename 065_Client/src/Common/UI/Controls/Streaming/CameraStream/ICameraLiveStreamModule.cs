/*
 * A camera stream module that also exposes the frame configuration for live video.
 */
using Client.Common.UI.Controls.Streaming.Live;

namespace Client.Common.UI.Controls.Streaming.CameraStream
{
    public interface ICameraLiveStreamModule : ICameraStreamModule
    {
        LiveVideoFrameConfiguration LiveVideoFrameConfiguration { get; }
    }
}
