using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// Like its neighbours this class has [DataContract], so the serializer honours the
    /// [DataMember] attributes here.
    /// </summary>
    [DataContract]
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
