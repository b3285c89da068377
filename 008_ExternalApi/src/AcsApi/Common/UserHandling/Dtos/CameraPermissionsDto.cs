/*
 * Holds one user's permission flags for a single camera, plus an optional playback time limit.
 * Every value is copied once from the constructor into a get-only property, so an instance cannot
 * change after it is built. Nothing here reconciles the flags with each other.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;

namespace ExternalApi.AcsApi.Common.UserHandling.Dtos
{
    public class CameraPermissionsDto
    {
        /// <summary>
        /// Takes twelve positional arguments, ten of them bools, so swapping two at a call site
        /// still compiles; named arguments keep each value on its matching property. HasAccess
        /// false next to HasLiveAccess true is stored exactly as given.
        /// </summary>
        public CameraPermissionsDto(
            CameraIdDto cameraId,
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
            CameraId = cameraId;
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

        public CameraIdDto CameraId { get; }
        
        public bool HasLiveAccess { get; }
        
        public bool HasPlaybackAccess { get; }
        
        public bool HasAudioInAccess { get; }
        
        public bool HasAudioOutAccess { get; }
        
        public bool HasPtzAccess { get; }
        
        public bool HasManualRecordingAccess { get; }
        
        /// <summary>
        /// The three Is…Prevented flags are phrased as restrictions, unlike the Has… flags, so a
        /// true value here reads the other way round from its neighbours.
        /// </summary>
        public bool IsExportPrevented { get; }
        
        public bool IsIncidentReportEnabled { get; }
        
        public bool IsSnapshotPrevented { get; }
        
        /// <summary>
        /// Nullable, and null is stored when no limit value is supplied; this type fixes no unit or
        /// range for the number.
        /// </summary>
        public int? PlaybackTimeLimit { get; }
        
        public bool HasAccess { get; }
    }
}
