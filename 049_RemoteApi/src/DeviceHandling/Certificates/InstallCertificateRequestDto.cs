namespace WindowsClientApi.DeviceHandling.Certificates
{
    using WindowsClientApi.Common;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for installing a certificate on a camera.
    /// </summary>
    [DataContract]
    public class InstallCertificateRequestDto : Dto
    {
        /// <summary>
        /// Intialize <see cref="InstallCertificateRequestDto"/> with <see cref="Guid"/> for Management Server where Device is registered with <see cref="CertificateFileDto"/>
        /// </summary>
        public InstallCertificateRequestDto(Guid serverId, IReadOnlyList<int> devices, CertificateFileDto certificate) : base(serverId)
        {
            // The same certificate object is shared by every device in the list.
            Certificate = certificate;
            // The device list is kept by reference and may be null or empty; nothing here
            // validates it.
            Devices = devices;
        }

        /// <summary>
        /// Ids of the Devices on which to install a certificate.
        /// </summary>
        [DataMember]
        public IReadOnlyList<int> Devices { get; private set; }

        /// <summary>
        /// Certificate associated with request for installation
        /// </summary>
        [DataMember]
        public CertificateFileDto Certificate { get; private set; }
    }
}
