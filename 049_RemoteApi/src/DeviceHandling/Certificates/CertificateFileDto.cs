namespace WindowsClientApi.DeviceHandling.Certificates
{
    using WindowsClientApi.Common;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for Certificate File.
    /// </summary>
    [DataContract]
    public class CertificateFileDto : Dto
    {
        /// <summary>
        /// Intatiate CertificateFileDto.
        /// </summary>
        public CertificateFileDto(string certFilePath, byte[] rawFile, CertificateTypeDto certificateType, string password = "")
        {
            // Path and bytes are stored separately; nothing here checks that they describe the
            // same file.
            CertFilePath = certFilePath;
            RawFile = rawFile;
            CertificateType = certificateType;
            // The default empty password is used when none is given; the value is stored as plain
            // text and is serialized with the other members.
            Password = password;
        }

        /// <summary>
        /// Gets the File name
        /// </summary>
        [DataMember]
        public string CertFilePath { get; private set; }

        /// <summary>
        /// Gets the raw file bytes.
        /// </summary>
        [DataMember]
        public byte[] RawFile { get; private set; }

        /// <summary>
        /// Gets the certificate type.
        /// </summary>
        [DataMember]
        public CertificateTypeDto CertificateType { get; private set; }

        /// <summary>
        /// Gets the certificate Password
        /// </summary>
        [DataMember]
        public string Password { get; private set; }
    }
}
