/*
 * Service contract with one parameterless asynchronous call that returns certificate info wrapping
 * a public key.
 */
using System.Threading.Tasks;
using ExternalApi.HealthMonitoringApi.Certificate.Dto;

namespace ExternalApi.HealthMonitoringApi.Certificate {
    [global::System.ServiceModel.ServiceContract]
    public interface ICertificateFacade {

        Task<CertificateInfoDto> GetCertificateInfoAsync();
    }
}
