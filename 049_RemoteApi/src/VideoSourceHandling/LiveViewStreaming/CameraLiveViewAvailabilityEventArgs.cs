namespace WindowsClientApi.VideoSourceHandling.LiveViewStreaming
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The live view availability of cameras of the server (ServerId) changed.
    /// </summary>
    [DataContract]
    public class CameraLiveViewAvailabilityEventArgs : ServerEventArgs
    {
        public CameraLiveViewAvailabilityEventArgs(IReadOnlyList<CameraLiveViewAvailabilityInfoDto> availabilityInfo)
        {
            AvailabilityInfo = availabilityInfo;
        }

        [DataMember]
        public IReadOnlyList<CameraLiveViewAvailabilityInfoDto> AvailabilityInfo { get; private set; }
    }
}
