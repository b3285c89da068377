using System.Runtime.Serialization;

namespace WindowsClientApi.Services.OnScreenControl
{
    /// <summary>
    /// Serialized by name; Admin is the zero default.
    /// </summary>
    [DataContract]
    public enum UserTypeDto
    {
        [EnumMember]
        Admin = 0,

        [EnumMember]
        Operator = 1,

        [EnumMember]
        Event = 2,
        // PTZ user type, as the server's on-screen control contract has it.
        [EnumMember]
        Ptz = 3,

        // The on-screen control menu's name for the PTZ user (not in the contract).
        Viewer = Ptz
    }
}
