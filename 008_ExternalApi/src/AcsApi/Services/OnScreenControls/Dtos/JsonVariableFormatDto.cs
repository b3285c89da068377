using System;
using System.Runtime;
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    /// <summary>
    /// Variable format of a JSON variable.
    /// </summary>
    [DataContract]
    public enum JsonVariableFormatDto
    {
        /// <summary>
        /// Variable format string.
        /// </summary>
        [EnumMember]
        String,
        /// <summary>
        /// Variable format integer.
        /// </summary>
        [EnumMember]
        Integer,
        /// <summary>
        /// Variable format fraction.
        /// </summary>
        [EnumMember]
        Fraction,
        /// <summary>
        /// Variable format exponent.
        /// </summary>
        [EnumMember]
        Exponent,
        /// <summary>
        /// Variable format boolean.
        /// </summary>
        [EnumMember]
        Boolean,
        /// <summary>
        /// Variable format array.
        /// </summary>
        [EnumMember]
        Array,
        /// <summary>
        /// Variable format null.
        /// </summary>
        [EnumMember]
        Null,
        /// <summary>
        /// Variable format unknown.
        /// </summary>
        [EnumMember]
        Unknown
    }
}
