/*
 * Holds the data for an install request: a certificate file's path, raw bytes, type and password,
 * wrapped together with the ids of the devices to install it on.
 */
namespace WindowsClientApi.DeviceHandling.Certificate
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    [DataContract]
    public class CertificateFileDto : Dto
    {
        public CertificateFileDto(string certFilePath, byte[] rawFile, CertificateTypeDto certificateType, string password = "")
        {
            this.CertFilePath = certFilePath;
            // The byte array is stored by reference, so later changes the caller makes to that
            // array show up in this object.
            this.RawFile = rawFile;
            this.CertificateType = certificateType;
            this.Password = password;
        }

        [DataMember]
        public string CertFilePath { get; private set; }
        [DataMember]
        public byte[] RawFile { get; private set; }
        [DataMember]
        public CertificateTypeDto CertificateType { get; private set; }
        [DataMember]
        public string Password { get; private set; }
    }

    [DataContract]
    public class InstallCertificateRequestDto : Dto
    {
        /// <summary>
        /// The file object has private setters, but this request has public ones, so its
        /// certificate and its target list can be replaced after construction.
        /// </summary>
        public InstallCertificateRequestDto(CertificateFileDto certificate, System.Collections.Generic.IReadOnlyList<int> targetDevices)
        {
            this.Certificate = certificate;
            this.TargetDevices = targetDevices;
        }

        [DataMember]
        public CertificateFileDto Certificate { get; set; }

        [DataMember]
        public System.Collections.Generic.IReadOnlyList<int> TargetDevices { get; set; }
    }
}
