using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos
{
    /// <summary>
    /// The permissions of a user or group were applied; the tabs whose web page permissions failed are named.
    /// </summary>
    [DataContract]
    public class UserPermissionApplyAddAuditLogDto : AddAuditLogDto
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public bool IsNewUser { get; set; }

        [DataMember]
        public bool IsFullyApplied { get; set; }

        [DataMember]
        public string FailedTabNames { get; set; }
    }
}
