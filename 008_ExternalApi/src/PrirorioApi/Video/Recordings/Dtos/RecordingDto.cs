/*
 * Immutable description of one recording sequence, returned by GetRecordingsAsync. Its SequenceId
 * is the value GetPlaybackStreamAsync takes to play the recording back. It also carries the
 * camera, whether the recording is still ongoing, four time stamps as unparsed strings, the
 * trigger kind, and the video and audio format.
 */
using ExternalApi.PrirorioApi.Video.CameraCore.Dtos;
using ExternalApi.PrirorioApi.Video.MediaProfiles.Dtos;

namespace ExternalApi.PrirorioApi.Video.Recordings.Dtos
{
    public class RecordingDto
    {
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
            // IsOngoing is a plain flag. The constructor does not relate it to EndTime.
            IsOngoing = isOngoing;
            // Four separate times are kept: sequence start, trigger, start and end. Nothing here
            // orders or parses them.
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
