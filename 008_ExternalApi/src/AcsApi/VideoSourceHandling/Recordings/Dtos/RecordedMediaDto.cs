/*
 * Recorded media entry with value equality over camera, start and end times, quality level and
 * both tracks. RecordingId is stored but takes no part in Equals or GetHashCode.
 */
using Telvonex.Core.Contracts;
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;
using ExternalApi.AcsApi.VideoSourceHandling.MediaProfiles.Dtos;
using System;

namespace ExternalApi.AcsApi.VideoSourceHandling.Recordings.Dtos
{
    public class RecordedMediaDto
    {
        public RecordedMediaDto(string recordingId, CameraIdDto cameraId, string startTime, string endTime, QualityLevelDto? qualityLevel, VideoTrackDto videoTrack, AudioTrackDto audioTrack)
        {
            // Only cameraId goes through Parameter.RequiresNotNull, and Equals later calls
            // CameraId.Equals on it directly.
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

        /// <summary>
        /// Uses the same six fields as Equals. Two entries that differ only in RecordingId, say A
        /// and B, therefore hash alike and compare equal.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(
            CameraId,
            StartTime,
            EndTime,
            QualityLevel,
            VideoTrack,
            AudioTrack);

        /// <summary>
        /// The static Equals on the tracks handles null on either side before deferring to the
        /// track types' own Equals overrides.
        /// </summary>
        public override bool Equals(object? obj) =>
                obj is RecordedMediaDto target &&
                CameraId.Equals(target.CameraId) &&
                QualityLevel == target.QualityLevel &&
                StartTime == target.StartTime &&
                EndTime == target.EndTime &&
                (Equals(VideoTrack, target.VideoTrack) &&
                Equals(AudioTrack, target.AudioTrack));
    }
}
