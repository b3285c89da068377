namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Subject and key type of a self-signed certificate authority to generate.
    /// </summary>
    [DataContract]
    public class CreateSelfSignedCaDto
    {
        public CreateSelfSignedCaDto(
            string commonName,
            string organization,
            string unit,
            string country,
            string city,
            string state,
            string onlineCertificationStatusProtocol,
            string certificateRevocationList,
            EncryptionMethodDto encryptionMethod)
        {
            CommonName = commonName;
            Organization = organization;
            Unit = unit;
            Country = country;
            City = city;
            State = state;
            OnlineCertificationStatusProtocol = onlineCertificationStatusProtocol;
            CertificateRevocationList = certificateRevocationList;
            EncryptionMethod = encryptionMethod;
        }

        [DataMember] public string CommonName { get; private set; }
        [DataMember] public string Organization { get; private set; }
        [DataMember] public string Unit { get; private set; }
        [DataMember] public string Country { get; private set; }
        [DataMember] public string City { get; private set; }
        [DataMember] public string State { get; private set; }
        [DataMember] public string OnlineCertificationStatusProtocol { get; private set; }
        [DataMember] public string CertificateRevocationList { get; private set; }
        [DataMember] public EncryptionMethodDto EncryptionMethod { get; private set; }
    }
}
