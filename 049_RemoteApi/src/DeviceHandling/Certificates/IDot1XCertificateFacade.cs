/*
 * Service contract for Dot1X certificate management on a server and its devices. Read calls list
 * CS and CA certificates per server, certificates across devices or grouped per device, and the CA
 * common to a device set. Start calls launch install, delete, enable, disable and settings jobs.
 * Paired get and set calls exchange Dot1X, security and certificate settings for a server.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ServiceModel;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.DeviceHandling.Certificates
{
    [ServiceContract]
    [Acm]
    public interface IDot1XCertificateFacade
    {
        Task<IReadOnlyList<Dot1XCertificateDto>> GetAllCSCertificatesAsync(ServerIdDto serverId, CancellationToken ct);

        Task<IReadOnlyList<Dot1XCertificateDto>> GetAllCACertificatesAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Takes a list of install requests, so a single call can cover several certificates.
        /// </summary>
        Task StartInstallCertificatesRootJobAsync(IReadOnlyList<InstallCertificateRequestDto> installRequestDtos, CancellationToken ct);

        Task StartDeleteCertificatesRootJobAsync(IList<DeleteCertificatesDto> deleteCertificatesDtos,CancellationToken ct);

        Task<IReadOnlyList<Dot1XCertificateDto>> GetCommonCAForDevicesAsync(IReadOnlyList<IdDto> deviceIds, CancellationToken ct);

        Task StartEnableDot1XRootJobAsync(IReadOnlyList<IdDto> deviceIds ,CancellationToken ct);

        Task StartDisableDot1XRootJobAsync(IReadOnlyList<IdDto> deviceDtos, CancellationToken ct);

        /// <summary>
        /// Unlike the other Start methods, this one returns a bool.
        /// </summary>
        Task<bool> StartSetDot1XSettingsRootJobAsync(ServerIdDto serverId, Dot1XSettingsDto settings, CancellationToken ct);

        /// <summary>
        /// Returns a single flat list for all the given devices, whereas
        /// GetAllCertificatesOnEachDeviceAsync groups the certificates per device.
        /// </summary>
        Task<IReadOnlyList<Dot1XCertificateDto>> GetAllCertificatesOnDevicesAsync(IReadOnlyList<IdDto> deviceIds, CancellationToken ct);

        Task<IReadOnlyList<CertificatesForDevicesDto>> GetAllCertificatesOnEachDeviceAsync(IReadOnlyList<IdDto> deviceIds, CancellationToken ct);

        /// <summary>
        /// Like the other two settings getters, this one takes no cancellation token.
        /// </summary>
        Task<Dot1XSettingsDto> GetDot1XSettingsAsync(ServerIdDto serverId);

        Task SetSecuritySettingsAsync(ServerIdDto serverId, SecuritySettingsDto securitySettingsDto,CancellationToken ct);

        Task<SecuritySettingsDto> GetSecuritySettingsAsync(ServerIdDto serverId);

        Task SetCertificateSettingsAsync(ServerIdDto serverId, CertificateSettingsDto certificateSettingsDto, CancellationToken ct);

        Task<CertificateSettingsDto> GetCertificateSettingsAsync(ServerIdDto serverId);
    }
}
