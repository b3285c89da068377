namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// A link field value.
    /// </summary>
    [DataContract]
    public class ExternalDataLinkFieldValueDto : ExternalDataFieldValueDto
    {
        [DataMember]
        public LinkDataDto LinkData { get; set; }
    }
}
