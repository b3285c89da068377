namespace Client.Common.UI.Controls.Streaming.CameraStream;

/// <summary>
/// Playing is the zero value and so the default.
/// </summary>
public enum ViewFramePlayState
{
    /// <summary>
    /// The video is playing
    /// </summary>
    Playing,

    /// <summary>
    /// The video is paused
    /// </summary>
    Paused,

    /// <summary>
    /// The video is stopped
    /// </summary>
    Stopped
}
