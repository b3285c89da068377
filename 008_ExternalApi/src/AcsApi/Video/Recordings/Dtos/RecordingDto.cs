/*
 * Read-only record of one recording: its sequence, camera, whether it is still ongoing, several
 * time points, the trigger, and the video and audio format used.
 */
using ExternalApi.AcsApi.Video.CameraCore.Dtos;
using ExternalApi.AcsApi.Video.MediaProfiles.Dtos;

namespace ExternalApi.AcsApi.Video.Recordings.Dtos
{
    public class RecordingDto
    {
        /// <summary>
        /// All four time points are unparsed strings: sequence start, trigger, start and end. No
        /// argument is checked, so a null time or id passes through. Resolution is a string, while
        /// frame rate is an int with no range check.
        /// </summary>
        public RecordingDto(
            SequenceIdDto sequenceId,
            CameraIdDto cameraId,
            bool isOngoing,
            string sequenceStartTime,
            string triggerTime,
            string startTime,
            string endTime,
            RecordingTriggerDto recordingTrigger,
            VideoEncodingDto videoEncoding,
            string resolution,
            int frameRate,
            AudioFormatDto audioFormat)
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
    }
}
