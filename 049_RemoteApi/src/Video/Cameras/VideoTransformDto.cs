namespace WindowsClientApi.Video.Cameras
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A transform of a camera's video (dewarping or stitching) and the time it was in use.
    /// </summary>
    [DataContract]
    [KnownType(typeof(VideoDewarpTransformDto))]
    [KnownType(typeof(VideoStitchingTransformDto))]
    public abstract class VideoTransformDto
    {
        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public DateTime EndTime { get; set; }
    }
}
