/*
 * Service contract for HTTPS certificate work on a single device: reading its current certificate
 * or an unknown one, trusting a certificate, and starting a repair job with or without
 * credentials.
 */
using System.Threading;
using System.Threading.Tasks;
using System.ServiceModel;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Certificates.Https
{
    [ServiceContract]
    [Acm]
    public interface IHttpsCertificateFacade
    {
        /// <summary>
        /// The result pairs a device id with Ok, Failed or Canceled.
        /// </summary>
        Task<UpdateCertificateResultDto> TrustCertificateAsync(IdDto deviceIdDto, CancellationToken ct);

        Task StartCertificateRepairJobAsync(IdDto deviceId, CancellationToken ct);

        Task StartCertificateRepairJobWithCredentialsAsync(IdDto deviceId, string userName, string password, CancellationToken ct);

        Task<HttpsCertificateDto> GetUnknownCertificateAsync(IdDto deviceIdDto, CancellationToken ct);

        Task<HttpsCertificateDto> GetCertificateAsync(IdDto deviceIdDto, CancellationToken ct);
    }
}
