namespace WindowsClientApi.Video.Recording
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    using WindowsClientApi.Streaming.MediaStreaming;

    /// <summary>
    /// Holds the video encoding of a recorded track, and it is set only through the constructor.
    /// </summary>
    [DataContract]
    public class VideoTrackDto : Dto
    {
        public VideoTrackDto(VideoEncodingDto encoding)
        {
            this.Encoding = encoding;
        }

        [DataMember]
        public VideoEncodingDto Encoding { get; private set; }

        // The track's size and frame rate, read by the export list to tell whether the track can be
        // transcoded; a server that sends neither leaves them null.
        [DataMember]
        public NumericImageResolutionDto Resolution { get; set; }

        [DataMember]
        public double? FrameRate { get; set; }
    }
}
