/*
 * One item of recorded media: recording id, camera, start and end times, an optional quality
 * level, and its video and audio tracks.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;

using ExternalApi.AcsApi.Video.CameraCore.Dtos;
using ExternalApi.AcsApi.Video.MediaProfiles.Dtos;

namespace ExternalApi.AcsApi.Video.Recordings.Dtos
{
    public class RecordedMediaDto
    {
        public RecordedMediaDto(
            string recordingId,
            CameraIdDto cameraId,
            string startTime,
            string endTime,
            QualityLevelDto? qualityLevel,
            VideoTrackDto videoTrack,
            AudioTrackDto audioTrack)
        {
            // The recording id must be neither null nor empty and the camera id must not be null;
            // times and tracks go unchecked, and QualityLevel is nullable so it may be absent.
            Parameter.Requires(!string.IsNullOrEmpty(recordingId));

            Parameter.RequiresNotNull(cameraId);

            RecordingId = recordingId;
            CameraId = cameraId;
            StartTime = startTime;
            EndTime = endTime;
            QualityLevel = qualityLevel;
            VideoTrack = videoTrack;
            AudioTrack = audioTrack;
        }

        public string RecordingId { get; }
        public CameraIdDto CameraId { get; }
        public string StartTime { get; }
        public string EndTime { get; }
        public QualityLevelDto? QualityLevel { get; }
        public VideoTrackDto VideoTrack { get; }
        public AudioTrackDto AudioTrack { get; }
    }
}
