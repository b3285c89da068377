/*
 * Lists the possible results of checking a certificate file before install, with each member
 * marked to serialize by name.
 */
namespace WindowsClientApi.DeviceHandling.Certificate
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum CertificatePreInstallResultDto
    {
        [EnumMember] Ok,
        [EnumMember] InvalidFileFormat,
        [EnumMember] WrongPassword,
        [EnumMember] Unmatchable,
        [EnumMember] MultiMatch,
        [EnumMember] Expired,
        [EnumMember] WrongPassord,
    }
}
