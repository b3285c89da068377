using System.Runtime.Serialization;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <summary>
    /// An ONVIF float range (inclusive bounds), as reported by the device.
    /// </summary>
    [DataContract]
    public class FloatRangeDto
    {
        public FloatRangeDto(float min, float max)
        {
            Min = min;
            Max = max;
        }

        [DataMember]
        public float Min { get; private set; }

        [DataMember]
        public float Max { get; private set; }
    }
}
