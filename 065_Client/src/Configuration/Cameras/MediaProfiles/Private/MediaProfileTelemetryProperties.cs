/*
 * Takes a snapshot of one camera profile's video format, resolution, compression and frame rate,
 * each exposed under a telemetry property name.
 */
using CA.Core.Telemetering.Attributes;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private;

public class MediaProfileTelemetryProperties
{
    /// <summary>
    /// Dereferences VideoProfile directly, so a profile DTO without a video profile cannot be
    /// wrapped. The format is stored as the localized display string.
    /// </summary>
    public MediaProfileTelemetryProperties(CameraMediaProfileDto dto)
    {
        VideoFormat = dto.VideoProfile.Encoding.ToDisplayString();
        VideoResolution = dto.VideoProfile.Resolution;
        Compression = dto.VideoProfile.Compression;
        FrameRate = dto.VideoProfile.FrameRate;
    }

    [TelemetryProperty("VideoFormat")]
    public string VideoFormat { get; }

    [TelemetryProperty("VideoResolution")]
    public ImageResolutionDto VideoResolution { get; }

    [TelemetryProperty("Compression")]
    public int Compression { get; }

    [TelemetryProperty("FrameRate")]
    public int FrameRate { get; }
}
