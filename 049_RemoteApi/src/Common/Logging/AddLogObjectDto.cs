/*
 * Data contract for one log entry to be added: its timestamp, an optional logged object id, its
 * log type and loosely typed arguments.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.Logging
{
    [DataContract]
    public class AddLogObjectDto : Dto
    {
        [DataMember]
        public DateTime Timestamp { get; set; }

        [DataMember]
        public int? LoggedObjectId { set; get; }

        [DataMember]
        public LogType LogType { get; set; }

        /// <summary>
        /// Elements are typed as object, so each concrete argument type must be serializable for
        /// the entry to cross the wire.
        /// </summary>
        [DataMember]
        public IEnumerable<object> Args { get; set; }
    }
}
