namespace WindowsClientApi.VideoSourceHandling.ExternalData.SearchOptions.Dtos
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// A free-text search option and the expression it fills in.
    /// </summary>
    [DataContract]
    public class SearchOptionTextDto : SearchOptionDto
    {
        [DataMember]
        public string Expression { get; set; }
    }
}
