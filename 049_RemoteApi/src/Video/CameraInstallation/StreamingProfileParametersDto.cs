using System.Runtime.Serialization;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.Video.CameraInstallation
{
    /// <summary>
    /// One streaming profile to create when a camera is installed, and the recordings it is used for.
    /// Every setting may be left null (the camera's default is kept).
    /// </summary>
    [DataContract]
    public class StreamingProfileParametersDto
    {
        public StreamingProfileParametersDto(RecordingTypeDto recordingType, VideoEncodingDto? encoding, NumericImageResolutionDto resolution, int? compression, int? frameRate, string scheduleId = null)
        {
            RecordingType = recordingType;
            Encoding = encoding;
            Resolution = resolution;
            Compression = compression;
            FrameRate = frameRate;
            ScheduleId = scheduleId;
        }

        [DataMember]
        public RecordingTypeDto RecordingType { get; private set; }

        [DataMember]
        public VideoEncodingDto? Encoding { get; private set; }

        [DataMember]
        public NumericImageResolutionDto Resolution { get; private set; }

        [DataMember]
        public int? Compression { get; private set; }

        [DataMember]
        public int? FrameRate { get; private set; }

        /// <summary>
        /// Id of the schedule (among the schedules sent with the install call) the recording follows.
        /// </summary>
        [DataMember]
        public string ScheduleId { get; private set; }
    }
}
