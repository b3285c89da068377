/*
 * Carries the details of one stored 802.1X certificate. These include its validity window, its
 * issuer and subject, its key, version, signature algorithm and serial number as strings, its type
 * and expiration state, and the ids of the devices using it. The Dot1X facade returns lists of
 * these for device and CA certificates, and each match pair embeds one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using WindowsClientApi.Common;


namespace WindowsClientApi.DeviceHandling.Certificate
{
    [DataContract]
    public class Dot1XCertificateDto : Dto
    {
        /// <summary>
        /// The parameters come in a different order from the assignments below. The expirationDate
        /// parameter fills ValidTo, so callers passing arguments by position must keep validFrom
        /// ahead of expirationDate.
        /// </summary>
        public Dot1XCertificateDto(
            int id,
            DateTime validFrom,
            DateTime expirationDate,
            string issuer,
            string publicKey,
            string certificateVersion,
            string signatureAlgorithm,
            string serialNumber,
            string subject,
            bool isIncomplete,
            CertificateTypeDto certificateType,
            CertificateExpirationStatusDto expirationStatus,
            IReadOnlyList<int> usedBy)
        {
            Id = id;
            CertificateType = certificateType;
            IsIncomplete = isIncomplete;
            ExpirationStatus = expirationStatus;
            ValidFrom = validFrom;
            ValidTo = expirationDate;
            Issuer = issuer;
            PublicKey = publicKey;
            CertificateVersion = certificateVersion;
            SignatureAlgorithm = signatureAlgorithm;
            SerialNumber = serialNumber;
            Subject = subject;
            UsedBy = usedBy;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public CertificateTypeDto CertificateType { get; set; }

        [DataMember]
        public DateTime ValidFrom { get; set; }

        [DataMember]
        public DateTime ValidTo { get; set; }

        [DataMember]
        public string Issuer { get; set; }

        [DataMember]
        public string PublicKey { get; set; }

        [DataMember]
        public string CertificateVersion { get; set; }

        [DataMember]
        public string SignatureAlgorithm { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public bool IsIncomplete { get; set; }

        /// <summary>
        /// ExpirationStatus is supplied by the caller rather than computed from ValidTo. If the two
        /// are set independently, they can disagree.
        /// </summary>
        [DataMember]
        public CertificateExpirationStatusDto ExpirationStatus { get; set; }

        /// <summary>
        /// Holds the integer ids of the devices that use this certificate.
        /// </summary>
        [DataMember]
        public IReadOnlyList<int> UsedBy { get; set; }
    }
}
