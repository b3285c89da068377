namespace WindowsClientApi.VideoSourceHandling.ExternalData.SearchOptions.Dtos
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// One search option of a component; one of the derived kinds.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SearchOptionTextDto))]
    [KnownType(typeof(SearchOptionEnumerationDto))]
    [KnownType(typeof(SearchOptionMultiSelectDto))]
    public abstract class SearchOptionDto : Dto
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
