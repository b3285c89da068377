/*
 * Defines the serializable choices for when upgrade checks run: never, or at client startup.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ProgramUpgradeCheck
{
    [DataContract]
    public enum CheckForUpgradeIntervalDto
    {
        [EnumMember]
        Never,
        [EnumMember]
        ClientStartup
    }
}
