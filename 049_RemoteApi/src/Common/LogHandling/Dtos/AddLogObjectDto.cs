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

        /// <summary>
        /// The serializer must know each element's runtime type, or sending fails.
        /// </summary>
        [DataMember]
        public IEnumerable<object> Args { get; set; }
    }
}
