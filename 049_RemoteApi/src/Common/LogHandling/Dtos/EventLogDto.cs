namespace WindowsClientApi.Common.LogHandling.Dtos
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// An event log entry (what the system did).
    /// </summary>
    [DataContract]
    public class EventLogDto : LogDto
    {
        public EventLogDto(Guid serverId, int? id, int? version)
            : base(serverId, id, version)
        {
        }
    }
}
