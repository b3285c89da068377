using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

using WindowsClientApi.Common;


namespace WindowsClientApi.DeviceHandling.Certificate.Https
{
    /// <summary>
    /// Unlike the 802.1X contract, these calls name a device by IdDto and take no server id.
    /// </summary>
    [ServiceContract]
    [Acm]
    public interface IHttpsCertificateFacade
    {
        /// <summary>
        /// Trust the current device certificate.
        /// </summary>
        /// <param name="deviceIdDto">The device id.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>The result of the update.</returns>
        Task<UpdateCertificateResultDto> TrustCertificateAsync(IdDto deviceIdDto, CancellationToken ct);

        /// <summary>
        /// Start a job to refresh all known certificates from all connected devices.
        /// </summary>
        /// <param name="deviceId">The devices id.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>The result job.</returns>
        Task StartCertificateRepairJobAsync(IdDto deviceId, CancellationToken ct);


        /// <summary>
        /// Start job to refresh certificates using supplied credentials.
        /// </summary>
        /// <param name="deviceId">The devices id.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>The result job.</returns>
        Task StartCertificateRepairJobWithCredentialsAsync(IdDto deviceId, string userName, string password, CancellationToken ct);

        /// <summary>
        /// Gets the certificate of a device.
        /// </summary>
        /// <param name="deviceIdDto">The device id.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>The unknown certificate from the device.</returns>
        Task<HttpsCertificateDto> GetUnknownCertificateAsync(IdDto deviceIdDto, CancellationToken ct);

        /// <summary>
        /// Gets the certificate of a device.
        /// </summary>
        /// <param name="deviceIdDto">The device id.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>The certificate that is trusted.</returns>
        Task<HttpsCertificateDto> GetCertificateAsync(IdDto deviceIdDto, CancellationToken ct);
    }
}
