using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.WebPageFeatures.Dtos
{
    /// <summary>
    /// A named group of web page features.
    /// </summary>
    [DataContract]
    public class WebPageFeatureGroupDto : WebPageFeatureDto
    {
        [DataMember]
        public IReadOnlyList<WebPageFeatureDto> Features { get; set; }
    }
}
