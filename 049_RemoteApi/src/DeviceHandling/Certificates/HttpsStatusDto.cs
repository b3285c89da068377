/*
 * States of HTTPS on a device, sent through the data contract; values 0 to 5 match Dot1XStatusDto,
 * and the later values are distinct numbers, so code that checks only Enabled (1) does not match
 * On (9), OnFixedIp (11) or OnDynamicDns (10).
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Certificates
{
    [DataContract]
    public enum HttpsStatusDto
    {
        [EnumMember]
        Disabled = 0,

        [EnumMember]
        Enabled = 1,

        [EnumMember]
        UnsupportedFirmware = 2,

        [EnumMember]
        MissingCertificate = 3,

        [EnumMember]
        UnsupportedDevice = 4,

        [EnumMember]
        MultipleCertificates = 5,
        [EnumMember] HttpsOptional = 6,
        [EnumMember] Installed = 7,
        [EnumMember] Off = 8,
        [EnumMember] On = 9,
        [EnumMember] OnDynamicDns = 10,
        [EnumMember] OnFixedIp = 11,
        [EnumMember] Required = 12,
        [EnumMember] Unsupported = 13,
        [EnumMember] UnsupportedOperation = 14,
    }
}
