using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.WebPageFeatures.Dtos
{
    [DataContract]
    public class WebPageFeatureEnumParameterDto : WebPageFeatureParameterDto
    {
        [DataMember]
        public IReadOnlyList<WebPageFeatureEnumOptionDto> Options { get; set; }
    }
}
