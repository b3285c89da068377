namespace WindowsClientApi.Common.LogHandling.Dtos
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// An audit log entry (what a user did).
    /// </summary>
    [DataContract]
    public class AuditLogDto : LogDto
    {
        public AuditLogDto(Guid serverId, int? id, int? version)
            : base(serverId, id, version)
        {
        }
    }
}
