/*
 * Carries the result of reading a web page's features: the page identifier and its feature list,
 * both fixed at construction. Only members marked DataMember take part in data-contract
 * serialization.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using ExternalApi.AcsApi.Services.WebPages.Dtos;
using static Telvonex.Core.Text.Txt;

namespace ExternalApi.AcsApi.Services.WebPageFeatures.Dtos
{
    [DataContract]
    public class GetWebPageFeaturesResponseDto
    {
        public GetWebPageFeaturesResponseDto(
            WebPageIdDto webPageId,
            IReadOnlyList<WebPageFeatureDto> features)
        {
            WebPageId = webPageId;
            Features = features;
        }

        [DataMember]
        public WebPageIdDto WebPageId { get; }
        [DataMember]
        public IReadOnlyList<WebPageFeatureDto> Features { get; }
    }
}
