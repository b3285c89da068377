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
        ExternallyInstalled = 2
    }
}
