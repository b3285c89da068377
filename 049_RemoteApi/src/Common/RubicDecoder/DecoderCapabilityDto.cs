namespace WindowsClientApi.Common.RubicDecoder
{
    using WindowsClientApi.Streaming.MediaStreaming;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data transfer object representing decoder capabilities.
    /// </summary>
    [DataContract]
    public class DecoderCapabilityDto : Dto
    {
        /// <summary>
        /// Initialize <see cref="DecoderCapabilityDto"/> instance.
        /// </summary>
        /// <param name="decoderId">Decoder Id</param>
        /// <param name="audioCodecs">List of audio codecs supported</param>
        /// <param name="videoCodecs">List of video codecs supported</param>
        /// <param name="overlappingPanes">Overlapping capability of panes/streams</param>
        /// <param name="maxStreams">Maximum number of decoding streams</param>
        /// <param name="resolution">Resolution<see cref="NumericImageResolutionDto"/></param>
        public DecoderCapabilityDto(int decoderId, string[] audioCodecs, VideoEncodingDto[] videoCodecs, bool overlappingPanes, int maxStreams, NumericImageResolutionDto resolution)
        {
            // The arrays are kept by reference, not copied.
            DecoderId = decoderId;
            AudioCodecs = audioCodecs;
            VideoCodecs = videoCodecs;
            OverlappingPanes = overlappingPanes;
            // The value is stored unchecked, so zero or a negative number passes through.
            MaxStreams = maxStreams;
            // Resolution is the largest the decoder supports, not the one in use.
            Resolution = resolution;
        }

        /// <summary>
        /// Decoder Id
        /// </summary>
        [DataMember]
        public int DecoderId { get; }

        /// <summary>
        /// Audio codec capabilities
        /// </summary>
        [DataMember]
        public string[] AudioCodecs { get; }

        /// <summary>
        /// Video codec capabilities <see cref="VideoEncodingDto"/>
        /// </summary>
        [DataMember]
        public VideoEncodingDto[] VideoCodecs { get; }

        /// <summary>
        /// Flag stating if decoder supports overlapping panes/streams
        /// </summary>
        [DataMember]
        public bool OverlappingPanes { get; }
             
        /// <summary>
        /// Maximum number of streams that the decoder supports
        /// </summary>
        [DataMember]
        public int MaxStreams { get; }

        /// <summary>
        /// Largest resolution supported by decoder
        /// </summary>
        [DataMember]
        public NumericImageResolutionDto Resolution { get; }        

        /// <summary>
        /// True for a decoder of the kind that rule decoder actions can drive.
        /// </summary>
        [DataMember]
        public bool IsMuschaDevice { get; set; }
    }
}
