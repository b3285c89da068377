using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.WebPages.Dtos
{
    /// <summary>
    /// A web page by its id on its server.
    /// </summary>
    [DataContract]
    public class WebPageIdDto : Dto
    {
        public WebPageIdDto(Guid serverId, int webPageId) : base(serverId)
        {
            WebPageId = webPageId;
        }

        [DataMember]
        public int WebPageId { get; private set; }
    }
}
