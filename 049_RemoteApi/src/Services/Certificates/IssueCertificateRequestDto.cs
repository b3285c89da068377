namespace WindowsClientApi.Services.Certificates
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Asks the server's certificate authority to issue a certificate.
    /// </summary>
    [DataContract]
    public class IssueCertificateRequestDto
    {
        public IssueCertificateRequestDto(
            ServerIdDto serverId,
            string password,
            string subjectCommonName,
            int validDays,
            string subjectOrganization,
            string subjectCountry,
            bool isServerAuthentication,
            bool isClientAuthentication,
            bool isCodeSigning,
            bool isEmailProtection,
            IList<string> dnsSubjectAlternativeNames,
            IList<string> ipSubjectAlternativeNames)
        {
            ServerId = serverId;
            Password = password;
            SubjectCommonName = subjectCommonName;
            ValidDays = validDays;
            SubjectOrganization = subjectOrganization;
            SubjectCountry = subjectCountry;
            IsServerAuthentication = isServerAuthentication;
            IsClientAuthentication = isClientAuthentication;
            IsCodeSigning = isCodeSigning;
            IsEmailProtection = isEmailProtection;
            DnsSubjectAlternativeNames = dnsSubjectAlternativeNames;
            IpSubjectAlternativeNames = ipSubjectAlternativeNames;
        }

        [DataMember] public ServerIdDto ServerId { get; private set; }
        [DataMember] public string Password { get; private set; }
        [DataMember] public string SubjectCommonName { get; private set; }
        [DataMember] public int ValidDays { get; private set; }
        [DataMember] public string SubjectOrganization { get; private set; }
        [DataMember] public string SubjectCountry { get; private set; }
        [DataMember] public bool IsServerAuthentication { get; private set; }
        [DataMember] public bool IsClientAuthentication { get; private set; }
        [DataMember] public bool IsCodeSigning { get; private set; }
        [DataMember] public bool IsEmailProtection { get; private set; }
        [DataMember] public IList<string> DnsSubjectAlternativeNames { get; private set; }
        [DataMember] public IList<string> IpSubjectAlternativeNames { get; private set; }
    }
}
