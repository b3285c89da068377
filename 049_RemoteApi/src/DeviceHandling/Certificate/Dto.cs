namespace WindowsClientApi.DeviceHandling.Certificate
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    [DataContract]
    public class CertificateFileDto : Dto
    {
        /// <summary>
        /// Password defaults to empty for certificate files that need none.
        /// </summary>
        public CertificateFileDto(string certFilePath, byte[] rawFile, CertificateTypeDto certificateType, string password = "")
        {
            this.CertFilePath = certFilePath;
            this.RawFile = rawFile;
            this.CertificateType = certificateType;
            this.Password = password;
        }

        [DataMember]
        public string CertFilePath { get; }
        /// <summary>
        /// The whole file content travels inside the message, so its size counts toward the
        /// service's message size limits.
        /// </summary>
        [DataMember]
        public byte[] RawFile { get; }
        [DataMember]
        public CertificateTypeDto CertificateType { get; }
        [DataMember]
        public string Password { get; }
    }

    /// <summary>
    /// Pairs one certificate file with the ids of the devices that should receive it.
    /// </summary>
    public class InstallCertificateRequestDto : Dto
    {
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
