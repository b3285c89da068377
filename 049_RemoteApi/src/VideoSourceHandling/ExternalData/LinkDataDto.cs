namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// A link shown in an external data field: its text and address.
    /// </summary>
    [DataContract]
    public class LinkDataDto : Dto
    {
        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public string Url { get; set; }
    }
}
