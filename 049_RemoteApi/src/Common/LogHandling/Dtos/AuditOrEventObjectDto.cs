namespace WindowsClientApi.Common.LogHandling.Dtos
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    /// <summary>
    /// A Search log result object, containing the most relevant information needed to be displayed in log
    /// </summary>
    [DataContract]
    public class AuditOrEventObjectDto : Dto
    {
        /// <summary>
        /// The private fields carry the DataMember marks, so the data contract member names are the
        /// field names, not the property names.
        /// </summary>
        [DataMember]
        private DateTime timestamp;
        [DataMember]
        private LogType logType;
        [DataMember]
        private bool isAuditLogType;        
        [DataMember]
        private IList<LogKeyValueDto> logKeyValuePairs;

        /// <summary>
        /// Initialize AuditOrEventObject
        /// </summary>
        public AuditOrEventObjectDto()
        {
            // Deserialization does not run constructors, so the list may still be null after it.
            this.logKeyValuePairs = new List<LogKeyValueDto>();
        }

        /// <summary>
        /// When this log entry happened
        /// </summary>

        public DateTime Timestamp
        {
            get
            {
                return timestamp;
            }
            set
            {
                this.timestamp = value;
            }
        }

        /// <summary>
        /// The Log type of this log entry
        /// </summary>
        /// <see cref="LogType"/>
        public LogType LogEntryLogType
        {
            get
            {
                return this.logType;
            }
            set
            {
                this.logType = value;
            }
        }

        /// <summary>
        /// Is this an audit log type out of the log types
        /// </summary>
        public bool IsAuditLogType
        {
            get
            {
                return this.isAuditLogType;
            }
            set
            {
                this.isAuditLogType = value;
            }
        }

        /// <summary>
        /// The log information contained in key value pairs
        /// </summary>
        public IList<LogKeyValueDto> LogKeyValuePairs
        {
            get
            {
                return this.logKeyValuePairs;
            }
            // The setter accepts null and keeps the caller's list by reference.
            set
            {
                this.logKeyValuePairs = value;
            }
        }
    }
}
