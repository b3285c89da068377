/*
 * Data contract for one log entry as read back: timestamp, log type, audit flag and a list of
 * key/value details. The private fields are the data members, so wire names follow the field
 * names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.Logging
{
    [DataContract]
    public class LogObjectDto: Dto
    {
        [DataMember]
        private DateTime timestamp;

        [DataMember]
        private LogType logType;

        [DataMember]
        private bool isAuditLogType;
        
        [DataMember]
        private IList<LogKeyValueDto> logKeyValuePairs;

        public DateTime Timestamp
        {
            get { return timestamp; }
            set { timestamp = value; }
        }
        
        /// <summary>
        /// The property name differs from its field; the wire name is "logType", not the property
        /// name.
        /// </summary>
        public LogType LogEntryLogType
        {
            get { return logType; }
            set { logType = value; }
        }
        
        public bool IsAuditLogType
        {
            get { return isAuditLogType; }
            set { isAuditLogType = value; }
        }

        public IList<LogKeyValueDto> LogKeyValuePairs
        {
            get { return logKeyValuePairs; }
            set { logKeyValuePairs = value; }
        }

        /// <summary>
        /// New instances start with an empty list, but the data contract serializer does not run
        /// constructors, so a received entry has whatever list was sent.
        /// </summary>
        public LogObjectDto()
        {
            logKeyValuePairs = new List<LogKeyValueDto>();
        }
    }
}
