using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// Unlike its neighbours this class has no [DataContract], so the serializer ignores the
    /// [DataMember] attributes here.
    /// </summary>
    public class AudioCapabilitiesDto
    {
        public AudioCapabilitiesDto(bool hasCameraMicrophone, bool hasCameraSpeaker)
        {
            HasCameraMicrophone = hasCameraMicrophone;
            HasCameraSpeaker = hasCameraSpeaker;
        }

        [DataMember]
        public bool HasCameraMicrophone { get; private set; }

        [DataMember]
        public bool HasCameraSpeaker { get; set; }

        [DataMember]
        public WindowsClientApi.DeviceHandling.Devices.SpeakerSupportDto SpeakerSupport { get; set; }
    }
}
