namespace WindowsClientApi.VideoSourceHandling.ExternalData.SearchOptions.Dtos
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// A search option with several choices, in groups.
    /// </summary>
    [DataContract]
    public class SearchOptionMultiSelectDto : SearchOptionDto
    {
        [DataMember]
        public IReadOnlyList<OptionDto> Options { get; set; }
    }
}
