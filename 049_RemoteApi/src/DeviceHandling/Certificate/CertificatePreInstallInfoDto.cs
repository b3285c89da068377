/*
 * Describes a certificate file that was checked before install: its type, path, check result,
 * validity dates, issuer, subject, expiration status and target device ids. Every value comes in
 * through the constructor, but every property keeps a public setter, so any of them can be changed
 * afterwards.
 */
namespace WindowsClientApi.DeviceHandling.Certificate
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    public class CertificatePreInstallInfoDto : Dto
    {
        public CertificatePreInstallInfoDto(CertificateTypeDto certificateType, string certFilePath, CertificatePreInstallResultDto preInstallResult, DateTime? validFrom, DateTime? validTo, string issuer, string subject, CertificateExpirationStatusDto expirationStatus, IReadOnlyList<int> targetDevices)
        {
            this.CertificateType = certificateType;
            this.CertFilePath = certFilePath;
            this.PreInstallResult = preInstallResult;
            this.ExpirationStatus = expirationStatus;
            this.ValidFrom = validFrom;
            this.ValidTo = validTo;
            this.Issuer = issuer;
            this.Subject = subject;
            this.TargetDevices = targetDevices;
        }

        [DataMember]
        public CertificateTypeDto CertificateType { get; set; }
        [DataMember]
        public string CertFilePath { get; set; }
        [DataMember]
        public CertificatePreInstallResultDto PreInstallResult { get; set; }
        /// <summary>
        /// The validity dates are nullable, so a caller may pass none, and readers must check for
        /// null before comparing them.
        /// </summary>
        [DataMember]
        public DateTime? ValidFrom { get; set; }
        [DataMember]
        public DateTime? ValidTo { get; set; }
        [DataMember]
        public string Issuer { get; set; }
        [DataMember]
        public string Subject { get; set; }
        [DataMember]
        public CertificateExpirationStatusDto ExpirationStatus { get; set; }
        /// <summary>
        /// Targets are integer device ids; the list passed in is stored by reference and is not
        /// copied.
        /// </summary>
        [DataMember]
        public IReadOnlyList<int> TargetDevices { get; set; }
    }
}
