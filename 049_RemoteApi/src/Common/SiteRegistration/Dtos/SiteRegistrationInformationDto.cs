using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Common.SiteRegistration.Dtos
{
    /// <summary>
    /// The registration of a server's site with the cloud: its status, organization and the components and web pages
    /// that serve it.
    /// </summary>
    [DataContract]
    public class SiteRegistrationInformationDto
    {
        /// <summary>
        /// The server whose site this is.
        /// </summary>
        [DataMember]
        public ServerIdDto ServerId { get; set; }

        [DataMember]
        public RegistrationStatusDto RegistrationStatus { get; set; }

        [DataMember]
        public string OrganizationId { get; set; }

        [DataMember]
        public string OrganizationName { get; set; }

        [DataMember]
        public string InventoryId { get; set; }

        [DataMember]
        public string Region { get; set; }

        [DataMember]
        public string CloudServiceComponentId { get; set; }

        [DataMember]
        public string UplinkComponentId { get; set; }

        [DataMember]
        public string WebRtcComponentId { get; set; }

        [DataMember]
        public string AppWorkspaceComponentId { get; set; }

        [DataMember]
        public Guid SiteRegistrationWebPageKey { get; set; }

        [DataMember]
        public Guid DisconnectWebPageKey { get; set; }

        [DataMember]
        public Guid ReconnectWebPageKey { get; set; }

        [DataMember]
        public Guid RegionWebPageKey { get; set; }
    }
}
