/*
 * Recording entry with value equality and a labelled ToString. Equals compares eleven fields,
 * every one except SequenceId, and GetHashCode hashes the same eleven. Entries that differ only in
 * sequence id are therefore equal and hash alike.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;
using ExternalApi.AcsApi.VideoSourceHandling.MediaProfiles.Dtos;
using System;

namespace ExternalApi.AcsApi.VideoSourceHandling.Recordings.Dtos
{
    public class RecordingDto
    {
        /// <summary>
        /// All twelve values are stored as passed, with no checks.
        /// </summary>
        public RecordingDto(SequenceIdDto sequenceId, CameraIdDto cameraId, bool isOngoing, string sequenceStartTime, string triggerTime, string startTime, string endTime, RecordingTriggerDto recordingTrigger, VideoEncodingDto videoEncoding, string resolution, int frameRate, AudioFormatDto audioFormat)
        {
            SequenceId = sequenceId;
            CameraId = cameraId;
            IsOngoing = isOngoing;
            SequenceStartTime = sequenceStartTime;
            TriggerTime = triggerTime;
            StartTime = startTime;
            EndTime = endTime;
            RecordingTrigger = recordingTrigger;
            VideoEncoding = videoEncoding;
            Resolution = resolution;
            FrameRate = frameRate;
            AudioFormat = audioFormat;
        }

        public SequenceIdDto SequenceId { get; }
        public CameraIdDto CameraId { get; }
        public bool IsOngoing { get; }
        public string SequenceStartTime { get; }
        public string TriggerTime { get; }
        public string StartTime { get; }
        public string EndTime { get; }
        public RecordingTriggerDto RecordingTrigger { get; }
        public VideoEncodingDto VideoEncoding { get; }
        public string Resolution { get; }
        public int FrameRate { get; }
        public AudioFormatDto AudioFormat { get; }

        /// <summary>
        /// Builds the hash with a HashCode instance and Add calls because HashCode.Combine takes at
        /// most eight values and eleven are hashed here. The field order follows Equals.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = new HashCode();
            hash.Add(CameraId);
            hash.Add(IsOngoing);
            hash.Add(SequenceStartTime);
            hash.Add(TriggerTime);
            hash.Add(StartTime);
            hash.Add(EndTime);
            hash.Add(RecordingTrigger);
            hash.Add(VideoEncoding);
            hash.Add(Resolution);
            hash.Add(FrameRate);
            hash.Add(AudioFormat);
            return hash.ToHashCode();
        }

        /// <summary>
        /// CameraId is compared through its Equals method. The other fields use ==, which for the
        /// string fields compares contents.
        /// </summary>
        public override bool Equals(object? obj) =>
                obj is RecordingDto target &&
                CameraId.Equals(target.CameraId) &&
                IsOngoing == target.IsOngoing &&
                SequenceStartTime == target.SequenceStartTime &&
                TriggerTime == target.TriggerTime &&
                StartTime == target.StartTime &&
                EndTime == target.EndTime &&
                RecordingTrigger == target.RecordingTrigger &&
                VideoEncoding == target.VideoEncoding &&
                Resolution == target.Resolution &&
                FrameRate == target.FrameRate &&
                AudioFormat == target.AudioFormat;

        /// <summary>
        /// Joins labelled fields with a comma and a space, giving for example "CameraId: " plus
        /// CameraId.Id, then "IsOngoing: True". It prints CameraId.Id rather than the whole object
        /// and omits SequenceId and Resolution.
        /// </summary>
        public override string ToString() => string.Join(", ",
            "CameraId: " + CameraId.Id,
            $"{nameof(IsOngoing)}: {IsOngoing}",
            "SequenceStartTime: " + SequenceStartTime,
            "TriggerTime: " + TriggerTime,
            "StartTime: " + StartTime,
            "EndTime: " + EndTime, $"{nameof(RecordingTrigger)}: {RecordingTrigger}",
            $"{nameof(VideoEncoding)}: {VideoEncoding}",
            $"{nameof(FrameRate)}: {FrameRate}",
            $"{nameof(AudioFormat)}: {AudioFormat}");

    }
}
