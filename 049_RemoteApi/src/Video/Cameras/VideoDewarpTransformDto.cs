namespace WindowsClientApi.Video.Cameras
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Dewarping of a fisheye camera's video: how it is mounted, and its lens's distortion and optical center.
    /// </summary>
    [DataContract]
    public class VideoDewarpTransformDto : VideoTransformDto
    {
        [DataMember]
        public TiltOrientationType TiltOrientationType { get; set; }

        [DataMember]
        public double RadialDistortionX { get; set; }

        [DataMember]
        public double RadialDistortionY { get; set; }

        [DataMember]
        public double RadialDistortionZ { get; set; }

        [DataMember]
        public double OpticalCenterX { get; set; }

        [DataMember]
        public double OpticalCenterY { get; set; }
    }
}
