namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// What to search for in one server's external data: a time range, a text and the data sources (none: all).
    /// </summary>
    [DataContract]
    public class ExternalDataSearchCriteriaDto : Dto
    {
        public ExternalDataSearchCriteriaDto(Guid serverId, string serverName, DateTime start, DateTime end, string searchText, IReadOnlyList<SearchDataSourceDto> dataSources) : base(serverId)
        {
            this.ServerName = serverName;
            this.Start = start;
            this.End = end;
            this.SearchText = searchText;
            this.DataSources = dataSources;
        }

        [DataMember]
        public string ServerName { get; set; }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public DateTime End { get; set; }

        [DataMember]
        public string SearchText { get; set; }

        [DataMember]
        public IReadOnlyList<SearchDataSourceDto> DataSources { get; set; }
    }
}
