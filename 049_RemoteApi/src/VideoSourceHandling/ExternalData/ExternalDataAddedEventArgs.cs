namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// Raised by a server when external data arrives (the live list).
    /// </summary>
    [DataContract]
    public class ExternalDataAddedEventArgs : ServerEventArgs
    {
        [DataMember]
        public DateTime OccurrenceTimeUtc { get; set; }

        [DataMember]
        public string ExternalDataType { get; set; }

        [DataMember]
        public string DataSourceName { get; set; }

        [DataMember]
        public string ComponentId { get; set; }

        [DataMember]
        public int? ViewId { get; set; }

        [DataMember]
        public IReadOnlyDictionary<string, ExternalDataFieldValueDto> Data { get; set; }
    }
}
