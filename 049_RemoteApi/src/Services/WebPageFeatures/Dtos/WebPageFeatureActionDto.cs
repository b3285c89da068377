using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.WebPageFeatures.Dtos
{
    /// <summary>
    /// An action of a web page that the client can start, with its parameters.
    /// </summary>
    [DataContract]
    public class WebPageFeatureActionDto : WebPageFeatureDto
    {
        [DataMember]
        public bool IsEnabled { get; set; }

        [DataMember]
        public IReadOnlyList<WebPageFeatureParameterDto> Parameters { get; set; }
    }
}
