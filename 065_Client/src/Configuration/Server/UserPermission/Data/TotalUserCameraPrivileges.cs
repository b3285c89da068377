/*
 * Holds one identity's combined camera privileges as change-notifying properties stored by name in
 * the Notifier base, so bound views update whenever a value is set. DtoDOConverter fills it from a
 * server DTO, and Clone returns a separate copy.
 */
using System;
using Telvonex.UI.Mvvm;


#pragma warning disable CA1510 // False positive

namespace Client.Configuration.Server.UserPermission.Data;

public class TotalUserCameraPrivileges : Notifier, ICloneable
{
    public TotalUserCameraPrivileges()
    {
        // All the Has flags start false, the snapshot and export Prevented flags start true,
        // incident reports start disabled and the playback limit starts null.
        HasLiveAccess = false;
        HasPlaybackAccess = false;
        HasAudioInAccess = false;
        HasAudioOutAccess = false;
        HasPtzAccess = false;
        HasManualRecordingAccess = false;
        HasAccess = false;
        PlaybackTimeLimit = null;
        IsSnapshotPrevented = true;
        IsExportPrevented = true;
        IsIncidentReportEnabled = false;
    }

    public bool HasAccess
    {
        get => Get<bool>(nameof(HasAccess));
        set => Set(value, nameof(HasAccess));
    }

    public bool HasLiveAccess
    {
        get => Get<bool>(nameof(HasLiveAccess));
        set => Set(value, nameof(HasLiveAccess));
    }

    public bool HasPlaybackAccess
    {
        get => Get<bool>(nameof(HasPlaybackAccess));
        set => Set(value, nameof(HasPlaybackAccess));
    }

    public bool HasAudioInAccess
    {
        get => Get<bool>(nameof(HasAudioInAccess));
        set => Set(value, nameof(HasAudioInAccess));
    }

    public bool HasAudioOutAccess
    {
        get => Get<bool>(nameof(HasAudioOutAccess));
        set => Set(value, nameof(HasAudioOutAccess));
    }

    public bool HasPtzAccess
    {
        get => Get<bool>(nameof(HasPtzAccess));
        set => Set(value, nameof(HasPtzAccess));
    }

    public bool HasManualRecordingAccess
    {
        get => Get<bool>(nameof(HasManualRecordingAccess));
        set => Set(value, nameof(HasManualRecordingAccess));
    }

    public bool IsExportPrevented
    {
        get => Get<bool>(nameof(IsExportPrevented));
        set => Set(value, nameof(IsExportPrevented));
    }

    public bool IsIncidentReportEnabled
    {
        get => Get<bool>(nameof(IsIncidentReportEnabled));
        set => Set(value, nameof(IsIncidentReportEnabled));
    }

    public bool IsSnapshotPrevented
    {
        get => Get<bool>(nameof(IsSnapshotPrevented));
        set => Set(value, nameof(IsSnapshotPrevented));
    }

    /// <summary>
    /// Nullable, with null as the constructor's default; the converter copies the DTO value
    /// unchanged.
    /// </summary>
    public int? PlaybackTimeLimit
    {
        get => Get<int?>(nameof(PlaybackTimeLimit));
        set => Set(value, nameof(PlaybackTimeLimit));
    }

    public object Clone()
    {
        // Copies all eleven properties; each is a bool or int?, so the copy shares no state and
        // changing it leaves the original untouched. The initializer runs after the constructor,
        // so every default is overwritten.
        return new TotalUserCameraPrivileges
        {
            HasLiveAccess = HasLiveAccess,
            HasPlaybackAccess = HasPlaybackAccess,
            HasAudioInAccess = HasAudioInAccess,
            HasAudioOutAccess = HasAudioOutAccess,
            HasPtzAccess = HasPtzAccess,
            HasManualRecordingAccess = HasManualRecordingAccess,
            HasAccess = HasAccess,
            IsSnapshotPrevented = IsSnapshotPrevented,
            PlaybackTimeLimit = PlaybackTimeLimit,
            IsExportPrevented = IsExportPrevented,
            IsIncidentReportEnabled = IsIncidentReportEnabled
        };
    }
}
