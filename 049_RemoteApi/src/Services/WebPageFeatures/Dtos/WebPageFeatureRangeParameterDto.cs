using System.Runtime.Serialization;

namespace WindowsClientApi.Services.WebPageFeatures.Dtos
{
    /// <summary>
    /// A number parameter; null bounds for none.
    /// </summary>
    [DataContract]
    public class WebPageFeatureRangeParameterDto : WebPageFeatureParameterDto
    {
        [DataMember]
        public int? Min { get; set; }

        [DataMember]
        public int? Max { get; set; }
    }
}
