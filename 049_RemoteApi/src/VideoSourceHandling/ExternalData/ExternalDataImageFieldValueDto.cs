namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// An image field value: the address the image is fetched from.
    /// </summary>
    [DataContract]
    public class ExternalDataImageFieldValueDto : ExternalDataFieldValueDto
    {
        [DataMember]
        public string Address { get; set; }
    }
}
