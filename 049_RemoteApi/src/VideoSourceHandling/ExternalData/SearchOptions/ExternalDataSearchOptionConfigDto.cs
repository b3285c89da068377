namespace WindowsClientApi.VideoSourceHandling.ExternalData.SearchOptions
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;
    using WindowsClientApi.VideoSourceHandling.ExternalData.SearchOptions.Dtos;

    /// <summary>
    /// The search options a component offers for its external data, in the language asked for.
    /// </summary>
    [DataContract]
    public class ExternalDataSearchOptionConfigDto : Dto
    {
        [DataMember]
        public string ComponentId { get; set; }

        [DataMember]
        public string ComponentTypeName { get; set; }

        [DataMember]
        public string SourceName { get; set; }

        [DataMember]
        public IReadOnlyList<SearchOptionDto> SearchOptions { get; set; }
    }
}
