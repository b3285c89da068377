using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Services.WebPages.Dtos;

namespace WindowsClientApi.Services.WebPageFeatures
{
    /// <summary>
    /// The features of these web pages of the server were removed.
    /// </summary>
    [DataContract]
    public class WebPageFeaturesRemovedEventArgs : ServerEventArgs
    {
        public WebPageFeaturesRemovedEventArgs(IReadOnlyList<WebPageIdDto> webPageIdDtos)
        {
            WebPageIdDtos = webPageIdDtos;
        }

        [DataMember]
        public IReadOnlyList<WebPageIdDto> WebPageIdDtos { get; private set; }
    }
}
