/*
 * Lists the states a device can report for its Dot1X setting, with each member serialized by name.
 */
namespace WindowsClientApi.DeviceHandling.Certificate
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum Dot1XStatusDto
    {
        [EnumMember]
        Disabled,
        [EnumMember]
        Enabled,
        [EnumMember]
        Unknown,
        [EnumMember]
        MissingCertificate,
        [EnumMember] NotSuported,
    }
}
