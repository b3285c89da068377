/*
 * Request for a snapshot of recorded video from one camera at a given moment, taken here as a
 * DateTime rather than a string. The three options are nullable, so each can be left unset with
 * null.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;
using System;

namespace ExternalApi.AcsApi.VideoSourceHandling.RecordingSnapshots.Dtos
{
    public class VideoSnapshotRequestDto
    {
        public VideoSnapshotRequestDto(CameraIdDto cameraId, DateTime time, bool? useDeltaFrames, bool? showOverlays, RequestedQualityLevelDto? requestedQualityLevel)
        {
            CameraId = cameraId;
            Time = time;
            UseDeltaFrames = useDeltaFrames;
            ShowOverlays = showOverlays;
            RequestedQualityLevel = requestedQualityLevel;
        }

        public CameraIdDto CameraId { get; }
        public DateTime Time { get; }
        public bool? UseDeltaFrames { get; }
        public bool? ShowOverlays { get; }
        public RequestedQualityLevelDto? RequestedQualityLevel { get; }
    }
}
