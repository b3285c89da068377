namespace WindowsClientApi.Common.RubicDecoder
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Streaming.MediaStreaming;

    /// <summary>
    /// What a decoder is to show: a view (by id) or a single camera, with the quality to stream each camera in.
    /// </summary>
    [DataContract]
    public class DecodableViewIdDto
    {
        [DataMember]
        public int? ViewId { get; set; }

        [DataMember]
        public int? CameraId { get; set; }

        [DataMember]
        public IDictionary<int, QualityLevel> QualityLevelMap { get; set; }
    }
}
