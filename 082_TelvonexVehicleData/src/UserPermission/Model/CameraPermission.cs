/*
 * Immutable JSON data record for one camera: an identifier of type CameraIdDto plus ten boolean
 * flags, each bound by a Newtonsoft.Json attribute to a JSON member with the same name.
 */
using Telvonex.Vehicle.Data.Common.Model;
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.UserPermission.Model;

public record CameraPermission
{
    [JsonProperty("CameraId")]
    public CameraIdDto CameraId { get; init; }

    /// <summary>
    /// A flag missing from the JSON keeps its default of false, because an init-only property is
    /// set only when its member is present.
    /// </summary>
    [JsonProperty("HasLiveAccess")]
    public bool HasLiveAccess { get; init; }

    [JsonProperty("HasPlaybackAccess")]
    public bool HasPlaybackAccess { get; init; }

    [JsonProperty("HasAudioInAccess")]
    public bool HasAudioInAccess { get; init; }

    [JsonProperty("HasAudioOutAccess")]
    public bool HasAudioOutAccess { get; init; }

    [JsonProperty("HasPtzAccess")]
    public bool HasPtzAccess { get; init; }

    [JsonProperty("HasManualRecordingAccess")]
    public bool HasManualRecordingAccess { get; init; }

    [JsonProperty("IsExportPrevented")]
    public bool IsExportPrevented { get; init; }

    [JsonProperty("IsIncidentReportEnabled")]
    public bool IsIncidentReportEnabled { get; init; }

    [JsonProperty("IsSnapshotPrevented")]
    public bool IsSnapshotPrevented { get; init; }

    [JsonProperty("HasAccess")]
    public bool HasAccess { get; init; }
}
