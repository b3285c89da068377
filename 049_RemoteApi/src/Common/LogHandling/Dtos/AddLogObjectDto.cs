#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace WindowsClientApi.Common.LogHandling.Dtos
{
    [DataContract]
    public class AddLogObjectDto : Dto
    {
        [DataMember]
        public DateTime Timestamp { get; set; }

        [DataMember]
        public int? LoggedObjectId { get; set; }

        [DataMember]
        public LogType LogType { get; set; }

        // The kind of entry and its category, as the client's audit log sends them.
        [DataMember]
        public DetailedLogType DetailedLogType { get; set; }

        [DataMember]
        public LogCategoryType LogCategoryType { get; set; }

        /// <summary>
        /// The serializer must know each element's runtime type, or sending fails.
        /// </summary>
        [DataMember]
        public IEnumerable<object> Args { get; set; }
    }
}
