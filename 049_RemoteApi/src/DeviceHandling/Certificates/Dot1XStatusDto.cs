/*
 * States of 802.1X on a device, sent through the data contract; values 0 to 5 match HttpsStatusDto
 * by name and number, and Enabled (1) and On (7) are separate values, as are Disabled (0) and Off
 * (6).
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Certificates
{
    [DataContract]
    public enum Dot1XStatusDto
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
        [EnumMember] Off = 6,
        [EnumMember] On = 7,
        [EnumMember] Unsupported = 8,
        [EnumMember] UnsupportedOperation = 9,
    }
}
