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
        Event = 2
    }
}
