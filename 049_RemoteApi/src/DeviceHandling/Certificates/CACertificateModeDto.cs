/*
 * Lists the CA certificate modes that SecuritySettingsDto carries; each member is an EnumMember,
 * so it travels by name.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Certificates
{
    [DataContract]
    public enum CACertificateModeDto
    {
        [EnumMember]
        Manual,
        [EnumMember]
        Intermediate,
        [EnumMember]
        Root,
        [EnumMember]
        Proxy,
        [EnumMember] DevicesOnly,
        [EnumMember] Mixed,
    }
}
