namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// Data Transfer Object for installed certificates for CameraAdmin.
    /// </summary>
    [DataContract]
    public class Dot1XCertificateDto : Dto
    {
        /// <summary>
        /// Intialize <see cref="Dot1XCertificateDto"/> with basic certificate details.
        /// </summary>
        public Dot1XCertificateDto(
            int id,
            DateTime validFrom,
            DateTime validTo,
            string issuer,
            string subject,
            bool isIncomplete,
            CertificateTypeDto certificateType,
            CertificateValidityPeriodStatusDto validityPeriodStatus,
            IReadOnlyList<CertificateDetailsDto> details,
            string thumbprint)
        {
            // Parameters are assigned in a different order from the constructor list; the order
            // has no effect because each is an independent assignment.
            Id = id;
            CertificateType = certificateType;
            IsIncomplete = isIncomplete;
            ValidityPeriodStatus = validityPeriodStatus;
            // The dates are stored as given; nothing here checks that ValidFrom comes before
            // ValidTo or fixes their DateTimeKind.
            ValidFrom = validFrom;
            ValidTo = validTo;
            Issuer = issuer;
            Subject = subject;
            // Details is kept by reference and may be null.
            Details = details;
            // Thumbprint has only a private setter, so it is fixed at construction, while the
            // other properties stay writable.
            Thumbprint = thumbprint;
        }

        /// <summary>
        /// Id of the Certificate
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Type of the Certificate
        /// </summary>
        [DataMember]
        public CertificateTypeDto CertificateType { get; set; }

        /// <summary>
        /// Valid from date of the certificate
        /// </summary>
        [DataMember]
        public DateTime ValidFrom { get; set; }

        /// <summary>
        /// Valid to date of the certificate
        /// </summary>
        [DataMember]
        public DateTime ValidTo { get; set; }

        /// <summary>
        /// Who issued the certificate
        /// </summary>
        [DataMember]
        public string Issuer { get; set; }

        /// <summary>
        /// Entity the certificate is issued to
        /// </summary>
        [DataMember]
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets incomplete flag for the certificate (chain is incomplete)
        /// </summary>
        [DataMember]
        public bool IsIncomplete { get; set; }

        /// <summary>
        /// Gets or sets the validity period status of the certificate
        /// </summary>
        [DataMember]
        public CertificateValidityPeriodStatusDto ValidityPeriodStatus { get; set; }

        /// <summary>
        /// Gets or sets the additional certificate details
        /// </summary>
        [DataMember]
        public IReadOnlyList<CertificateDetailsDto> Details { get; set; }

        /// <summary>
        /// Gets the thumbprint of the certificate
        /// </summary>
        [DataMember]
        public string Thumbprint { get; private set; }

        [DataMember]
        public IdDto DeviceId { get; set; }

        [DataMember]
        public DeviceCertificateDto DeviceCertificateDto { get; set; }
    }
}
