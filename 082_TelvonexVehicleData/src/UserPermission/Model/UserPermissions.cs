/*
 * Immutable JSON data record of one user's permissions: an optional identifier string, an optional
 * array of CameraPermission entries, and sixteen boolean flags, each bound through a
 * Newtonsoft.Json attribute.
 */
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.UserPermission.Model;

public record UserPermissions
{
    [JsonProperty("UserSid")]
    public string? UserSid { get; init; }

    /// <summary>
    /// Stays null when the JSON omits this member or sends null, so callers need a null check
    /// before iterating.
    /// </summary>
    [JsonProperty("CameraPermissions")]
    public CameraPermission[]? CameraPermissions { get; init; }

    /// <summary>
    /// The attribute keeps the wire name CanAccessIO with an uppercase IO, while the property uses
    /// Io; without it, serializing would emit CanAccessIo.
    /// </summary>
    [JsonProperty("CanAccessIO")]
    public bool CanAccessIo { get; init; }

    [JsonProperty("CanAccessLiveVideo")]
    public bool CanAccessLiveVideo { get; init; }

    [JsonProperty("CanAccessLogs")]
    public bool CanAccessLogs { get; init; }

    [JsonProperty("CanAccessRecordedVideo")]
    public bool CanAccessRecordedVideo { get; init; }

    [JsonProperty("CanEditBookmarks")]
    public bool CanEditBookmarks { get; init; }

    [JsonProperty("CanEditViews")]
    public bool CanEditViews { get; init; }

    [JsonProperty("CanLockRecordings")]
    public bool CanLockRecordings { get; init; }

    [JsonProperty("CanManageCameras")]
    public bool CanManageCameras { get; init; }

    /// <summary>
    /// Uses the same IO-to-Io name mapping as CanAccessIo.
    /// </summary>
    [JsonProperty("CanManageIO")]
    public bool CanManageIo { get; init; }

    [JsonProperty("CanManageSystem")]
    public bool CanManageSystem { get; init; }

    [JsonProperty("CanManageUsers")]
    public bool CanManageUsers { get; init; }

    [JsonProperty("CanSetIO")]
    public bool CanSetIo { get; init; }

    [JsonProperty("CanTakeSnapshots")]
    public bool CanTakeSnapshots { get; init; }

    [JsonProperty("CanExportRecordings")]
    public bool CanExportRecordings { get; init; }

    [JsonProperty("CanCreateIncidentReport")]
    public bool CanCreateIncidentReport { get; init; }

    [JsonProperty("CanAddExternalData")]
    public bool CanAddExternalData { get; init; }
}
