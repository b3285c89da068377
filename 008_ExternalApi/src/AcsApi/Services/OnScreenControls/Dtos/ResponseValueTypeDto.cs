using System;
using System.Runtime;
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    /// <summary>
    /// Response value variable type
    /// </summary>
    [DataContract]
    public enum ResponseValueTypeDto
    {
        /// <summary>
        /// String variable type.
        /// </summary>
        [EnumMember]
        String,
        /// <summary>
        /// Integer variable type.
        /// </summary>
        [EnumMember]
        Integer,
        /// <summary>
        /// Boolean variable type.
        /// </summary>
        [EnumMember]
        Boolean,
        /// <summary>
        /// Array variable type.
        /// </summary>
        [EnumMember]
        Array,
        /// <summary>
        /// Object variable type.
        /// </summary>
        [EnumMember]
        Object,
        /// <summary>
        /// Unknown variable type.
        /// </summary>
        [EnumMember]
        Unknown
    }
}
