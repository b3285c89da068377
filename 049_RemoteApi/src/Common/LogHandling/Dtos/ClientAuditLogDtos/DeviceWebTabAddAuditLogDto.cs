using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos
{
    /// <summary>
    /// A device's web page tab was opened or closed.
    /// </summary>
    [DataContract]
    public class DeviceWebTabAddAuditLogDto : AddAuditLogDto
    {
        [DataMember]
        public string TabName { get; set; }

        [DataMember]
        public bool WasTabOpened { get; set; }
    }
}
