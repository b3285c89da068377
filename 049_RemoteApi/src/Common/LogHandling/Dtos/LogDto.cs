namespace WindowsClientApi.Common.LogHandling.Dtos
{
    using System;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common.AlarmHandling;

    /// <summary>
    /// One entry of the log: an audit log, an event log or an alarm.
    /// </summary>
    [DataContract]
    [KnownType(typeof(AuditLogDto))]
    [KnownType(typeof(EventLogDto))]
    [KnownType(typeof(AlarmDto))]
    public abstract class LogDto : DBDto
    {
        [DataMember]
        private DateTime timestamp;

        [DataMember]
        private string description;

        protected LogDto(Guid serverId, int? id, int? version)
            : base(serverId, id, version)
        {
        }

        protected LogDto(int? id, int? version)
            : base(id, version)
        {
        }

        protected LogDto()
        {
        }

        public virtual DateTime Timestamp
        {
            get { return timestamp; }
            set { timestamp = value; }
        }

        public virtual string Description
        {
            get { return description; }
            set { description = value; }
        }

        [DataMember]
        public string Details { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string WindowsUserName { get; set; }

        [DataMember]
        public string ComputerName { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public string ComponentName { get; set; }
    }
}
