namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// A text field value.
    /// </summary>
    [DataContract]
    public class ExternalDataTextFieldValueDto : ExternalDataFieldValueDto
    {
        [DataMember]
        public string Value { get; set; }
    }
}
