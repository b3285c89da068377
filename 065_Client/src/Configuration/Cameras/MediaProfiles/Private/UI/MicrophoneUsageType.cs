/*
 * Microphone usage choices; None is declared first, so it is the default value.
 */
namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    public enum MicrophoneUsageType
    {
        None,
        LiveViewAndRecordings,
        LiveView,
        Recordings,
        KeepCurrentSettings
    };
}
