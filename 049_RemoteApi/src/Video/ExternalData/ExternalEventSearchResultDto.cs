namespace WindowsClientApi.Video.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// One external event found by a search, with its data by name and the view it belongs to (null: none).
    /// </summary>
    [DataContract]
    public class ExternalEventSearchResultDto : Dto
    {
        [DataMember]
        public DateTime OccurrenceTimeUtc { get; set; }

        [DataMember]
        public string ExternalEventType { get; set; }

        [DataMember]
        public string SourceName { get; set; }

        [DataMember]
        public IdDto ViewId { get; set; }

        [DataMember]
        public IDictionary<string, string> Data { get; set; }
    }
}
