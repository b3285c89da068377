namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The value of one field of an external data entry; one of the derived kinds.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ExternalDataTextFieldValueDto))]
    [KnownType(typeof(ExternalDataNumberFieldValueDto))]
    [KnownType(typeof(ExternalDataImageFieldValueDto))]
    [KnownType(typeof(ExternalDataLinkFieldValueDto))]
    public abstract class ExternalDataFieldValueDto : Dto
    {
    }
}
