using System.Runtime.Serialization;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <summary>
    /// An ONVIF one-dimensional coordinate space: its URI and the range of its axis.
    /// </summary>
    [DataContract]
    public class Space1DDescriptionDto
    {
        public Space1DDescriptionDto(FloatRangeDto xRange, string uri)
        {
            XRange = xRange;
            URI = uri;
        }

        [DataMember]
        public FloatRangeDto XRange { get; private set; }

        [DataMember]
        public string URI { get; private set; }
    }
}
