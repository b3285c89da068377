/*
 * Read-write limits on per-camera frame rate and on total data and frame rates.
 */
namespace Client.Views.Navigation.Playback.Settings
{
    public interface IRecordingClientSettings
    {
        uint CameraFrameRateLimit { get; set; }

        uint TotalDataRateLimit { get; set; }

        uint TotalFrameRateLimit { get; set; }
    }
}
