namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    using WindowsClientApi.Streaming.MediaStreaming;

    [DataContract]
    public class RecordedMediaDto : Dto
    {
        /// <summary>
        /// Nothing here checks for null or that Start precedes End. Times, quality level and either
        /// track may each be missing, and readers must allow for that.
        /// </summary>
        public RecordedMediaDto(IdDto cameraId, DateTime? start, DateTime? end, QualityLevel? qualityLevel, VideoTrackDto videoTrack, AudioTrackDto audioTrack)
        {
            this.CameraId = cameraId;
            this.Start = start;
            this.End = end;
            this.QualityLevel = qualityLevel;
            this.VideoTrack = videoTrack;
            this.AudioTrack = audioTrack;
        }

        [DataMember]
        public IdDto CameraId { get; private set; }

        [DataMember]
        public DateTime? Start { get; private set; }

        [DataMember]
        public DateTime? End { get; private set; }

        [DataMember]
        public QualityLevel? QualityLevel { get; private set; }

        [DataMember]
        public VideoTrackDto VideoTrack { get; private set; }

        [DataMember]
        public AudioTrackDto AudioTrack { get; private set; }

        /// <summary>
        /// The id of the recording this media belongs to, as the server writes it.
        /// </summary>
        [DataMember]
        public string ExtendedRecordingId { get; set; }

        /// <summary>
        /// Set when the recording is not to be shown on the timeline.
        /// </summary>
        [DataMember]
        public bool IsHidden { get; set; }
    }
}
