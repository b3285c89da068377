namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// A number field value.
    /// </summary>
    [DataContract]
    public class ExternalDataNumberFieldValueDto : ExternalDataFieldValueDto
    {
        [DataMember]
        public double NumberValue { get; set; }
    }
}
