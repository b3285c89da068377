using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.VideoSourceHandling.Bodyworn
{
    /// <summary>
    /// What goes into a body worn connection file: the site name, and whether the server makes a new API key for it.
    /// </summary>
    [DataContract]
    public class SwiftConnectionFileInfoDto : Dto
    {
        public SwiftConnectionFileInfoDto(Guid serverId) : base(serverId)
        {
        }

        [DataMember]
        public string SiteName { get; set; }

        [DataMember]
        public bool ShouldGenerateApiKey { get; set; }
    }
}
