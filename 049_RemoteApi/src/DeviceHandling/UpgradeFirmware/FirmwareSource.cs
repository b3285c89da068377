/*
 * Firmware source kinds, serialized by name: Internet 0, Local 1, Server 2, Downloaded 3, WebStore
 * 4.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.UpgradeFirmware
{
    [DataContract]
    public enum FirmwareSource
    {
        [EnumMember]
        Internet,

        [EnumMember]
        Local,

        [EnumMember]
        Server,
        [EnumMember] Downloaded,
        [EnumMember] WebStore,
    }
}
