/*
 * Kinds of product in a system description: Server (0), Device (1) or Client (2).
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.SystemDescription
{
    [DataContract]
    public enum ProductDto
    {
        [EnumMember]
        Server = 0,

        [EnumMember]
        Device = 1,

        [EnumMember]
        Client = 2
    }
}
