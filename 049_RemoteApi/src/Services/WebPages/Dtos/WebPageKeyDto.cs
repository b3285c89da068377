using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.WebPages.Dtos
{
    /// <summary>
    /// A web page by the key its plug-in gives it (the same on every server).
    /// </summary>
    [DataContract]
    public class WebPageKeyDto : Dto
    {
        public WebPageKeyDto(Guid serverId, Guid webPageKey) : base(serverId)
        {
            WebPageKey = webPageKey;
        }

        [DataMember]
        public Guid WebPageKey { get; private set; }
    }
}
