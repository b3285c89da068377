namespace WindowsClientApi.Video.Cameras
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Stitching of a multi-sensor camera's video by its transform table.
    /// </summary>
    [DataContract]
    public class VideoStitchingTransformDto : VideoTransformDto
    {
        [DataMember]
        public byte[] RawTransformTable { get; set; }

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
