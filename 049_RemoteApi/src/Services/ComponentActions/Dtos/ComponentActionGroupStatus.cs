using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ComponentActions.Dtos
{
    /// <summary>
    /// The release status of a group of component actions.
    /// </summary>
    [DataContract]
    public enum ComponentActionGroupStatus
    {
        [EnumMember]
        Stable,
        [EnumMember]
        Experimental,
        [EnumMember]
        Beta,
        [EnumMember]
        Preview,
        /// <summary>No longer offered for new rules.</summary>
        [EnumMember]
        Retired
    }
}
