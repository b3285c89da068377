namespace WindowsClientApi.Video.ExternalData
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// What to search for in one server's external events: a time range and a text.
    /// </summary>
    [DataContract]
    public class ExternalEventSearchCriteriaDto : Dto
    {
        public ExternalEventSearchCriteriaDto(Guid serverId, string serverName, DateTime start, DateTime end, string searchText) : base(serverId)
        {
            this.ServerName = serverName;
            this.Start = start;
            this.End = end;
            this.SearchText = searchText;
        }

        [DataMember]
        public string ServerName { get; set; }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public DateTime End { get; set; }

        [DataMember]
        public string SearchText { get; set; }
    }
}
