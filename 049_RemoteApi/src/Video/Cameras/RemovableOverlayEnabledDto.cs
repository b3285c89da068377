namespace WindowsClientApi.Video.Cameras
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A time during which the camera's overlays were removable (recorded apart from the video).
    /// </summary>
    [DataContract]
    public class RemovableOverlayEnabledDto
    {
        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public DateTime EndTime { get; set; }
    }
}
