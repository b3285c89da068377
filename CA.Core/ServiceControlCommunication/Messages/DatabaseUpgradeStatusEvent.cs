namespace CA.Core.ServiceControlCommunication.Messages
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// One step of a database upgrade (begin, backup, migration progress, done or failure).
    /// </summary>
    [DataContract]
    public class DatabaseUpgradeStatusEvent
    {
        [DataMember]
        public Guid EventId { get; set; }

        [DataMember]
        public DatabaseUpgradeMode Mode { get; set; }

        [DataMember]
        public DateTime TimestampUtc { get; set; }

        [DataMember]
        public DatabaseName? DatabaseName { get; set; }

        [DataMember]
        public bool? IsEntityFramework { get; set; }

        [DataMember]
        public bool? IsMigrationDowngrade { get; set; }

        [DataMember]
        public int? MigrationCurrent { get; set; }

        [DataMember]
        public int? MigrationTotal { get; set; }

        [DataMember]
        public int? FromVersion { get; set; }

        [DataMember]
        public int? ToVersion { get; set; }

        [DataMember]
        public int? TargetVersion { get; set; }

        [DataMember]
        public double? Progress { get; set; }

        [DataMember]
        public DatabaseUpgradeOperation? Operation { get; set; }

        [DataMember]
        public string TargetTable { get; set; }

        [DataMember]
        public long? TotalRowCount { get; set; }

        [DataMember]
        public double? OperationProgress { get; set; }
    }
}
