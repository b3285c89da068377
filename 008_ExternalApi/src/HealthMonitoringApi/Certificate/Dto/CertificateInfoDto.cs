/*
 * Holds a certificate's public key as a string; the parameterless constructor leaves it null.
 */
namespace ExternalApi.HealthMonitoringApi.Certificate.Dto {
    public class CertificateInfoDto {
        public CertificateInfoDto() {}
        public CertificateInfoDto(string publicKey) {
            PublicKey = publicKey;
        }

        public string PublicKey { get; }
    }
}
