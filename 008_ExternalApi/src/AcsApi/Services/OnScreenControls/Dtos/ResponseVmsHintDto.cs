using System.Runtime;
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    /// <summary>
    /// Response VMS hint.
    /// </summary>
    [DataContract]
    public enum ResponseVmsHintDto
    {
        /// <summary>
        /// Display response hint.
        /// </summary>
        [EnumMember]
        Display,
        /// <summary>
        /// Store response hint.
        /// </summary>
        [EnumMember]
        Store,
        /// <summary>
        /// Unknown response hint.
        /// </summary>
        [EnumMember]
        Unknown
    }
}
