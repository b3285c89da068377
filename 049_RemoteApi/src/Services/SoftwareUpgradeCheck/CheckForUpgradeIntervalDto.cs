using System.Runtime.Serialization;

namespace WindowsClientApi.Services.SoftwareUpgradeCheck
{
    /// <summary>
    /// Only two options; Never is the zero default.
    /// </summary>
    [DataContract]
    public enum CheckForUpgradeIntervalDto
    {
        [EnumMember]
        Never = 0,

        [EnumMember]
        ClientStartup = 1,

        // The name the upgrade check service gives Never.
        None = Never,
    }
}
