namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Streaming.MediaStreaming;

    /// <summary>
    /// One recording an export covers: its id, the part exported, its quality and tracks.
    /// </summary>
    [DataContract]
    public class ExportRequestRecordingDto
    {
        public ExportRequestRecordingDto(string extendedRecordingId, DateTime start, DateTime end, QualityLevel qualityLevel, VideoTrackDto videoTrackDto, AudioTrackDto audioTrackDto)
        {
            this.ExtendedRecordingId = extendedRecordingId;
            this.Start = start;
            this.End = end;
            this.QualityLevel = qualityLevel;
            this.VideoTrackDto = videoTrackDto;
            this.AudioTrackDto = audioTrackDto;
        }

        [DataMember]
        public string ExtendedRecordingId { get; set; }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public DateTime End { get; set; }

        [DataMember]
        public QualityLevel QualityLevel { get; set; }

        [DataMember]
        public VideoTrackDto VideoTrackDto { get; set; }

        [DataMember]
        public AudioTrackDto AudioTrackDto { get; set; }
    }
}
