namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// One data source an external data search is limited to.
    /// </summary>
    [DataContract]
    public class SearchDataSourceDto : Dto
    {
        public SearchDataSourceDto(int sourceId, string sourceName)
        {
            this.SourceId = sourceId;
            this.SourceName = sourceName;
        }

        [DataMember]
        public int SourceId { get; set; }

        [DataMember]
        public string SourceName { get; set; }
    }
}
