/*
 * Audio switches for live view and recording plus one streaming profile per quality level; the
 * dictionary starts empty rather than null.
 */
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply.ConfigurationModels;

internal class StreamingProfilesConfiguration
{
    public bool? LiveAudio { get; set; }

    public bool? RecordAudio { get; set; }

    public IDictionary<QualityLevel, StreamingProfileConfiguration> StreamingProfiles { get; set; } = new Dictionary<QualityLevel, StreamingProfileConfiguration>();
}
