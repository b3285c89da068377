namespace Client.Common.UI.Controls.Streaming.CameraStream
{
    /// <summary>
    /// A camera stream module that plays recordings (the general and the inline playback modules).
    /// </summary>
    public interface ICameraPlaybackStreamModule : ICameraStreamModule
    {
    }
}
