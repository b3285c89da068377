/*
 * Immutable record of one recording returned by GetRecordingsAsync. Its SequenceId is the key that
 * IPlaybackFacade.GetPlaybackStreamAsync takes, and CameraId ties it to a camera from the camera
 * list. All times are plain strings, so any parsing or ordering is left to the consumer, and the
 * constructor assigns its twelve arguments unchanged and checks none.
 */
using Telvonex.PrirorioApi.Video.CameraCore.Dtos;
using Telvonex.PrirorioApi.Video.MediaProfiles.Dtos;

namespace Telvonex.PrirorioApi.Video.Recordings.Dtos
{
    public class RecordingDto
    {
        public RecordingDto(SequenceIdDto sequenceId, CameraIdDto cameraId, bool isOngoing, 
                            string sequenceStartTime, string triggerTime, string startTime,
                            string endTime, RecordingTriggerDto recordingTrigger, 
                            VideoEncodingDto videoEncoding, string resolution, 
                            int frameRate, AudioFormatDto audioFormat)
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

        /// <summary>
        /// IsOngoing is stored independently of EndTime; nothing here fills or clears EndTime based
        /// on it.
        /// </summary>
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
