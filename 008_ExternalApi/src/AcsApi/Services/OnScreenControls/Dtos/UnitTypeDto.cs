using System.Runtime;
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    /// <summary>
    /// Unit type.
    /// </summary>
    [DataContract]
    public enum UnitTypeDto
    {
        /// <summary>
        /// Unit type integer.
        /// </summary>
        [EnumMember]
        Integer,
        /// <summary>
        /// Unit type fraction.
        /// </summary>
        [EnumMember]
        Fraction
    }
}
