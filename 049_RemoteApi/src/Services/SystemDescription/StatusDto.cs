/*
 * Connection status; Connected has no explicit number, so it is 1, after Disconnected (0).
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.SystemDescription
{
    [DataContract]
    public enum StatusDto
    {
        [EnumMember]
        Disconnected = 0,

        [EnumMember]
        Connected
    }
}
