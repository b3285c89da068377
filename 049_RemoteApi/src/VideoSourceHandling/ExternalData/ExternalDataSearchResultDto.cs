namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// One external data entry found by a search, with its fields by name.
    /// </summary>
    [DataContract]
    public class ExternalDataSearchResultDto : Dto
    {
        [DataMember]
        public DateTime OccurrenceTimeUtc { get; set; }

        [DataMember]
        public string ExternalDataType { get; set; }

        [DataMember]
        public string SourceName { get; set; }

        [DataMember]
        public string ComponentId { get; set; }

        [DataMember]
        public IdDto ViewId { get; set; }

        [DataMember]
        public IReadOnlyDictionary<string, ExternalDataFieldValueDto> Data { get; set; }
    }
}
