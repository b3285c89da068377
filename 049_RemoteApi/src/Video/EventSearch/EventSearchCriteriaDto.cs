namespace WindowsClientApi.Video.EventSearch
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// What to search for in one server's transaction events: a time range and a text.
    /// </summary>
    [DataContract]
    public class EventSearchCriteriaDto : Dto
    {
        public EventSearchCriteriaDto(Guid serverId, string serverName, DateTime start, DateTime end, string searchText) : base(serverId)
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
