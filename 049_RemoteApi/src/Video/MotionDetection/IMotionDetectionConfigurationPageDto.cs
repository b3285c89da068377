namespace WindowsClientApi.Video.MotionDetection
{
    /// <summary>
    /// Where a camera's motion detection is configured: an external (on-camera) page, or nowhere.
    /// </summary>
    public interface IMotionDetectionConfigurationPageDto
    {
        bool IsConfigurable { get; }
    }
}
