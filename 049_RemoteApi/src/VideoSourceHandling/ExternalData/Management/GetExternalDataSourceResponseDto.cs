namespace WindowsClientApi.VideoSourceHandling.ExternalData.Management
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// One external data source of a server, with the view and component it belongs to.
    /// </summary>
    [DataContract]
    public class GetExternalDataSourceResponseDto : Dto
    {
        [DataMember]
        public int SourceId { get; set; }

        [DataMember]
        public string SourceKey { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public IReadOnlyList<string> GroupNames { get; set; }

        [DataMember]
        public int? ViewId { get; set; }

        [DataMember]
        public string ViewName { get; set; }

        [DataMember]
        public string ComponentId { get; set; }

        [DataMember]
        public string ComponentName { get; set; }
    }
}
