using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// An ONVIF integer range (inclusive bounds).
    /// </summary>
    [DataContract]
    public class IntRangeDto
    {
        public IntRangeDto(int min, int max)
        {
            Min = min;
            Max = max;
        }

        [DataMember]
        public int Min { get; private set; }

        [DataMember]
        public int Max { get; private set; }
    }
}
