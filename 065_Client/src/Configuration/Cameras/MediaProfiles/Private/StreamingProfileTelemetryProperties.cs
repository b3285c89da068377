/*
 * Groups telemetry snapshots of a camera's high, medium and low profiles.
 */
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private;

public class StreamingProfileTelemetryProperties
{
    /// <summary>
    /// A missing profile DTO leaves its level null instead of throwing.
    /// </summary>
    public StreamingProfileTelemetryProperties(MediaProfileConfigurationsDto dto)
    {
        HighProfile = dto.HighCameraMediaProfileDto != null ? new MediaProfileTelemetryProperties(dto.HighCameraMediaProfileDto) : null;
        MediumProfile = dto.MediumCameraMediaProfileDto != null ? new MediaProfileTelemetryProperties(dto.MediumCameraMediaProfileDto) : null;
        LowProfile = dto.LowCameraMediaProfileDto != null ? new MediaProfileTelemetryProperties(dto.LowCameraMediaProfileDto) : null;
    }

    public MediaProfileTelemetryProperties HighProfile { get; }

    public MediaProfileTelemetryProperties MediumProfile { get; }

    public MediaProfileTelemetryProperties LowProfile { get; }
}
