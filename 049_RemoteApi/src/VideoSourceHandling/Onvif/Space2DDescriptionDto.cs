using System.Runtime.Serialization;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <summary>
    /// An ONVIF two-dimensional coordinate space: its URI and the ranges of both axes.
    /// </summary>
    [DataContract]
    public class Space2DDescriptionDto
    {
        public Space2DDescriptionDto(FloatRangeDto xRange, FloatRangeDto yRange, string uri)
        {
            XRange = xRange;
            YRange = yRange;
            URI = uri;
        }

        [DataMember]
        public FloatRangeDto XRange { get; private set; }

        [DataMember]
        public FloatRangeDto YRange { get; private set; }

        [DataMember]
        public string URI { get; private set; }
    }
}
