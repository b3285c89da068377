/*
 * Immutable set of access flags for one camera, covering live view, playback, audio in and out,
 * PTZ and manual recording. It also holds export, incident-report and snapshot settings and an
 * optional playback time limit. All values are fixed at construction and none are cross-checked,
 * so HasAccess being false does not clear any of the other flags.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class CameraPermissionsDto
    {
        public CameraPermissionsDto(
            bool hasLiveAccess,
            bool hasPlaybackAccess,
            bool hasAudioInAccess,
            bool hasAudioOutAccess,
            bool hasPtzAccess,
            bool hasManualRecordingAccess,
            bool isExportPrevented,
            bool isIncidentReportEnabled,
            bool isSnapshotPrevented,
            int? playbackTimeLimit,
            bool hasAccess)
        {
            HasLiveAccess = hasLiveAccess;
            HasPlaybackAccess = hasPlaybackAccess;
            HasAudioInAccess = hasAudioInAccess;
            HasAudioOutAccess = hasAudioOutAccess;
            HasPtzAccess = hasPtzAccess;
            HasManualRecordingAccess = hasManualRecordingAccess;
            IsExportPrevented = isExportPrevented;
            IsIncidentReportEnabled = isIncidentReportEnabled;
            IsSnapshotPrevented = isSnapshotPrevented;
            PlaybackTimeLimit = playbackTimeLimit;
            HasAccess = hasAccess;
        }

        public bool HasLiveAccess { get; }
        public bool HasPlaybackAccess { get; }
        public bool HasAudioInAccess { get; }
        public bool HasAudioOutAccess { get; }
        public bool HasPtzAccess { get; }
        public bool HasManualRecordingAccess { get; }
        public bool IsExportPrevented { get; }
        public bool IsIncidentReportEnabled { get; }
        public bool IsSnapshotPrevented { get; }
        /// <summary>
        /// Nullable, so null is kept apart from every numeric limit including zero; the constructor
        /// applies no range check.
        /// </summary>
        public int? PlaybackTimeLimit { get; }
        public bool HasAccess { get; }
    }
}
