/*
 * Declares the service calls that manage device certificates and the server's certificate
 * settings. The Start calls take device ids or delete requests and return a bare Task, so a job's
 * outcome is not part of what they return. Settings come in Get and Set pairs per server for
 * 802.1X, the certificate authority, HTTPS and general certificate settings, and the Get calls
 * take no cancellation token. Other calls read the certificates on devices and the active HTTPS
 * certificate of managed or discovered devices, in batch and single forms.
 */
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.DeviceHandling.Certificates
{
    [Acm]
    [ServiceContract]
    public interface ICertificateFacade
    {
        Task StartInstallCertificatesRootJobAsync(IReadOnlyList<InstallCertificateRequestDto> installRequestDtos, CancellationToken ct);
        Task StartDeleteCertificatesRootJobAsync(IList<DeleteCertificatesDto> deleteCertificatesDtos, CancellationToken ct);

        /// <summary>
        /// The enable flag picks the direction: true turns 802.1X on for the listed devices and
        /// false turns it off; the passphrase goes to the job either way.
        /// </summary>
        Task StartEnableDisableDot1XRootJobAsync(IReadOnlyList<IdDto> deviceIds, bool enable, string certificateAuthorityPassphrase, CancellationToken ct);
        Task<Dot1XSettingsDto> SetDot1XSettingsAsync(ServerIdDto serverId, Dot1XSettingsDto settings, CancellationToken ct);
        /// <summary>
        /// Returns one flat list of certificates for all the given devices;
        /// GetAllCertificatesOnEachDeviceAsync returns CertificatesForDevicesDto entries instead.
        /// </summary>
        Task<IReadOnlyList<Dot1XCertificateDto>> GetAllCertificatesOnDevicesAsync(IReadOnlyList<IdDto> deviceIds, CancellationToken ct);
        Task<IReadOnlyList<CertificatesForDevicesDto>> GetAllCertificatesOnEachDeviceAsync(IReadOnlyList<IdDto> deviceIds, CancellationToken ct);
        Task<Dot1XSettingsDto> GetDot1XSettingsAsync(ServerIdDto serverId);
        /// <summary>
        /// Takes a CASettingsSetDto but answers with a CASettingsGetDto, the type
        /// GetCASettingsAsync also returns.
        /// </summary>
        Task<CASettingsGetDto> SetCASettingsAsync(ServerIdDto serverId, CASettingsSetDto caSettingsDto, CancellationToken ct);
        Task<CASettingsGetDto> GetCASettingsAsync(ServerIdDto serverId);
        Task SetHttpsSettingsAsync(ServerIdDto serverId, HttpsSettingsDto httpsSettingsDto, CancellationToken ct);
        Task<HttpsSettingsDto> GetHttpsSettingsAsync(ServerIdDto serverId);
        Task SetCertificateSettingsAsync(ServerIdDto serverId, CertificateSettingsDto certificateSettingsDto, CancellationToken ct);
        Task<CertificateSettingsDto> GetCertificateSettingsAsync(ServerIdDto serverId);
        Task StartEnableDisableHttpsRootJobAsync(IReadOnlyList<IdDto> deviceIds, bool enable, string certificateAuthorityPassphrase, CancellationToken ct);
        Task StartHttpsRepairRootJobAsync(IReadOnlyList<IdDto> deviceIds, string certificateAuthorityPassphrase, CancellationToken ct);
        /// <summary>
        /// Returns the certificate as a byte array, built from only the passphrase and subjectDN
        /// besides the server id.
        /// </summary>
        Task<byte[]> TryGenerateCACertificateAsync(ServerIdDto serverId, string passphrase, string subjectDN);

        /// <summary>
        /// The certificate each device uses for HTTPS, read from the device through its connection.
        /// </summary>
        Task<IEnumerable<CertificateManagementResultDto>> GetActiveHttpsCertificateOnDevicesManagementAsync(IEnumerable<CertificateManagementRequestDto> requests, CancellationToken ct);

        /// <summary>
        /// The certificate one device uses for HTTPS.
        /// </summary>
        Task<CertificateManagementResultDto> GetActiveHttpsCertificateOnDeviceManagementAsync(CertificateManagementRequestDto request, CancellationToken ct);

        /// <summary>
        /// The certificate each discovered (not yet added) device uses for HTTPS; results carry the request's DiscoveryId.
        /// </summary>
        Task<IEnumerable<CertificateDiscoveryResultDto>> GetActiveHttpsCertificateOnDiscoveredDevicesAsync(IEnumerable<CertificateDiscoveryRequestDto> requests, CancellationToken ct);

        /// <summary>
        /// The certificate one discovered device uses for HTTPS.
        /// </summary>
        Task<CertificateDiscoveryResultDto> GetActiveHttpsCertificateOnDiscoveredDeviceAsync(CertificateDiscoveryRequestDto request, CancellationToken ct);
    }
}
