/*
 * Declares unsigned limits for per-camera frame rate, total data rate and total frame rate.
 */
namespace Client.Recording.Settings
{
    public interface IRecordingClientSettings
    {
        uint CameraFrameRateLimit { get; set; }
        uint TotalDataRateLimit { get; set; }
        uint TotalFrameRateLimit { get; set; }
    }
}
