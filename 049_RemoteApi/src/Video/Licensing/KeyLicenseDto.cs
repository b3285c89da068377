/*
 * Describes one keyed license: its key, access code, license server id, support and grace flags,
 * grace expiry and timestamp. It builds on the channel count and type held by LicenseBaseDto.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    [DataContract]
    public class KeyLicenseDto : LicenseBaseDto
    {
        /// <summary>
        /// numberOfVideoChannels comes last here but first in the base constructor, and
        /// licenseTimestampUtc is stored in LicenseTimestamp.
        /// </summary>
        public KeyLicenseDto (
            string licenseKey,
            string licenseServerId,
            string licenseAccessCode,
            bool isGrace,
            bool licenseHasSupport,
            LicenseTypeDto licenseType,
            DateTime expiresGraceUtc,
            DateTime licenseTimestampUtc,
            int numberOfVideoChannels
        )
            : base (numberOfVideoChannels, licenseType)
        {
            LicenseKey = licenseKey;
            LicenseServerId = licenseServerId;
            LicenseAccessCode = licenseAccessCode;
            IsGrace = isGrace;
            LicenseHasSupport = licenseHasSupport;
            ExpiresGraceUtc = expiresGraceUtc;
            LicenseTimestamp = licenseTimestampUtc;
        }

        [DataMember]
        public string LicenseKey { get; private set; }

        [DataMember]
        public bool LicenseHasSupport { get; private set; }

        [DataMember]
        public string LicenseAccessCode { get; private set; }

        [DataMember]
        public string LicenseServerId { get; private set; }

        [DataMember]
        public bool IsGrace { get; private set; }

        [DataMember]
        public DateTime ExpiresGraceUtc { get; private set; }

        [DataMember]
        public DateTime LicenseTimestamp { get; private set; }

        /// <summary>
        /// Only the key appears in the text. A key of ABC gives "License Key: ABC" followed by a
        /// newline; a null key gives "License Key: " and the newline.
        /// </summary>
        public override string ToString ()
        {
            string lic = "License Key: " + LicenseKey + "\n";

            return lic;
        }
    }
}
