using System.Runtime.Serialization;

namespace WindowsClientApi.Services.TelvonexConnect
{
    /// <summary>
    /// Serialized by name; renaming a member breaks peers sharing this contract.
    /// </summary>
    [DataContract]
    public enum DeploymentAgentStateDto
    {
        [EnumMember]
        Installed = 0,

        [EnumMember]
        NotInstalled = 1,

        [EnumMember]
        ExternallyInstalled = 2,

        // The names the health monitoring page gives the installed and not installed states.
        Enabled = Installed,
        Disabled = NotInstalled
    }
}
