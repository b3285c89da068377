namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The field names (columns) of one server's entries for a search.
    /// </summary>
    [DataContract]
    public class ExternalDataColumnsResultDto : Dto
    {
        [DataMember]
        public IReadOnlyList<string> Columns { get; set; }
    }
}
