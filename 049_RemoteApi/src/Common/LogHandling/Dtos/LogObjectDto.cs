#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace WindowsClientApi.Common.LogHandling.Dtos
{
    /// <summary>
    /// The data members are the private fields, so logKey and logValue are the wire names, not Key
    /// and Value.
    /// </summary>
    [DataContract]
    public class LogKeyValueDto : Dto
    {
        /// <summary>
        /// Value for mapping to database entity
        /// </summary>
        [DataMember]
        private LogKey logKey;
        
        /// <summary>
        /// Value for mapping to database entity
        /// </summary>
        [DataMember]
        private string logValue;

        public LogKey Key
        {
            get
            {
                return logKey;
            }

            set
            {
                logKey = value;
            }
        }

        public string Value
        {
            get
            {
                return logValue;
            }

            set
            {
                logValue = value;
            }
        }
    }


    [DataContract]
    public class LogObjectDto : Dto
    {
        /// <summary>
        /// Value for mapping to database entity
        /// </summary>
        [DataMember]
        private DateTime timestamp;

        /// <summary>
        /// Value for mapping to database entity
        /// </summary>
        [DataMember]
        private LogType logType;

        /// <summary>
        /// Value for mapping to database entity
        /// </summary>
        [DataMember]
        private bool isAuditLogType;

        /// <summary>
        /// Value for mapping to database entity
        /// </summary>
        [DataMember]
        private IList<LogKeyValueDto> logKeyValuePairs;

        public LogObjectDto()
        {
            // Runs only on construction. Deserialization skips constructors, so a received entry
            // has null pairs if the sender sent null.
            this.logKeyValuePairs = new List<LogKeyValueDto>();
        }

        public DateTime Timestamp
        {
            get
            {
                return timestamp;
            }

            set
            {
                timestamp = value;
            }
        }

        /// <summary>
        /// Backed by logType, which is the wire name.
        /// </summary>
        public LogType LogEntryLogType
        {
            get
            {
                return logType;
            }

            set
            {
                logType = value;
            }
        }

        /// <summary>
        /// Set independently of the log type; nothing here derives one from the other.
        /// </summary>
        public bool IsAuditLogType
        {
            get
            {
                return isAuditLogType;
            }

            set
            {
                isAuditLogType = value;
            }
        }

        public IList<LogKeyValueDto> LogKeyValuePairs
        {
            get
            {
                return logKeyValuePairs;
            }

            // Accepts null, which replaces the empty list set in the constructor.
            set
            {
                logKeyValuePairs = value;
            }
        }
    }
}
