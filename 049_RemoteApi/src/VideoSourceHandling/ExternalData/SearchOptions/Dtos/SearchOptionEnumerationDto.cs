namespace WindowsClientApi.VideoSourceHandling.ExternalData.SearchOptions.Dtos
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// A search option with one choice out of several.
    /// </summary>
    [DataContract]
    public class SearchOptionEnumerationDto : SearchOptionDto
    {
        [DataMember]
        public IReadOnlyList<OptionDto> Options { get; set; }
    }
}
