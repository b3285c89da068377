/*
 * Maps MicrophoneUsageType values to localized resource text for display.
 */
namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    internal static class MicrophoneUsageTypeExtension
    {
        public static string ToDisplayString(this MicrophoneUsageType type)
        {
            switch (type)
            {
                case MicrophoneUsageType.LiveViewAndRecordings:
                    return Properties.Resources.MicrophoneUsage_LiveViewAndRecordings;
                case MicrophoneUsageType.LiveView:
                    return Properties.Resources.MicrophoneUsage_LiveView;
                case MicrophoneUsageType.Recordings:
                    return Properties.Resources.MicrophoneUsage_Recordings;
                // KeepCurrentSettings yields an empty string, the same as unknown values, so it
                // appears as a blank entry.
                case MicrophoneUsageType.KeepCurrentSettings:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }
    }
}
