namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// How many entries one server holds for a search, and whether its search limit was reached.
    /// </summary>
    [DataContract]
    public class ExternalDataCountResultDto : Dto
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public bool IsLimitReached { get; set; }
    }
}
