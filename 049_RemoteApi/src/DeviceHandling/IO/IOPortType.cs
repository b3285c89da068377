/*
 * Tags a device I/O port as input or output, with Unknown as the zero default.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.IO
{
    [DataContract]
    public enum IOPortType
    {
        [EnumMember]
        Unknown,

        [EnumMember]
        Input,

        [EnumMember]
        Output
    }
}
