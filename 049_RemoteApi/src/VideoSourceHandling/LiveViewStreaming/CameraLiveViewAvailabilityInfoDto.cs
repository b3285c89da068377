namespace WindowsClientApi.VideoSourceHandling.LiveViewStreaming
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The live view availability of one camera.
    /// </summary>
    [DataContract]
    public class CameraLiveViewAvailabilityInfoDto
    {
        public CameraLiveViewAvailabilityInfoDto(IdDto camera, CameraLiveViewAvailabilityDto availability)
        {
            Camera = camera;
            Availability = availability;
        }

        [DataMember]
        public IdDto Camera { get; private set; }

        [DataMember]
        public CameraLiveViewAvailabilityDto Availability { get; private set; }
    }
}
