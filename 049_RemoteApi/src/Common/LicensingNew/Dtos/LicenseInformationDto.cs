namespace WindowsClientApi.Common.LicensingNew.Dtos
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A server's licence: its state, when it ends, and the organization it is licensed to.
    /// </summary>
    [DataContract]
    public class LicenseInformationDto
    {
        public LicenseInformationDto(LicenseStatusDto licenseStatus, DateTime? endTime, string organizationName)
        {
            LicenseStatus = licenseStatus;
            EndTime = endTime;
            OrganizationName = organizationName;
        }

        [DataMember]
        public LicenseStatusDto LicenseStatus { get; private set; }

        [DataMember]
        public DateTime? EndTime { get; private set; }

        [DataMember]
        public string OrganizationName { get; private set; }
    }
}
