using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;


namespace WindowsClientApi.DeviceHandling.Certificate
{
    /// <summary>
    /// The calls of this contract are grouped by step: import, list, match, install, delete, then
    /// enable and disable 802.1X.
    /// </summary>
    [ServiceContract]
    [Acm]
    public interface IDot1XCertificateFacade
    {
        /// <summary>
        /// Imports the device certificates.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <param name="certificateFiles">The certificate p12 files, in both public and private key.</param>
        /// <param name="password">Password to open the certificates file.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>The result of the import.</returns>
        Task<ImportResultDto> ImportDeviceCertificatesAsync(ServerIdDto serverId, IReadOnlyList<byte[]> certificateFiles, string password, CancellationToken ct);

        /// <summary>
        /// Imports the certificate authority certificates.
        /// </summary>
        /// <param name="serverId">Ths server id.</param>
        /// <param name="certificateFiles">The certificates.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>The result if the import.</returns>
        Task<ImportResultDto> ImportCACertificatesAsync(ServerIdDto serverId, IReadOnlyList<byte[]> certificateFiles, CancellationToken ct);

        /// <summary>
        /// Gets all device certificates.
        /// </summary>
        /// <param name="serverId">Ths server id.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>A collection of certificates.</returns>
        Task<IReadOnlyList<Dot1XCertificateDto>> GetAllDeviceCertificatesAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Gets all certificate authority certificates.
        /// </summary>
        /// <param name="serverId">Ths server id.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>A collection of certificates authority certificates.</returns>
        Task<IReadOnlyList<Dot1XCertificateDto>> GetAllCACertificatesAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Matches the certificates to devices.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <param name="certificateIdDtos">The certificate ids.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>A result detailing how the match went.</returns>
        Task<MatchResultDto> MatchCertificatesToDevicesAsync(ServerIdDto serverId, IReadOnlyList<CertificateIdDto> certificateIdDtos, CancellationToken ct);

        /// <summary>
        /// Sends a install certificates for a device job to the server.
        /// </summary>
        /// <param name="serverId">A server id.</param>
        /// <param name="installRequestDtos">The certificate-device pairs.</param>
        /// <param name="ct">A cancellation token.</param>
        Task StartInstallCertificatesRootJobAsync(ServerIdDto serverId, IReadOnlyList<InstallRequestDto> installRequestDtos, CancellationToken ct);

        /// <summary>
        /// Deletes a device certificate.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <param name="certificateIdDtos">The certificate ids.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>True if all certificate delets went well, false otherwise.</returns>
        Task<bool> DeleteCertificatesAsync(ServerIdDto serverId, IReadOnlyList<CertificateIdDto> certificateIdDtos, CancellationToken ct);

        /// <summary>
        /// Gets all CA certificates that are common between a set of devices.
        /// </summary>
        /// <param name="serverId">Ths server id.</param>
        /// <param name="devices">The ids of device, represented by an integer value.</param>
        /// <param name="ct">A cancellation token.</param>
        /// <returns>A collection of certificates that are common in the device collection.</returns>
        Task<IReadOnlyList<Dot1XCertificateDto>> GetCommonCAForDevicesAsync(ServerIdDto serverId, IList<int> devices, CancellationToken ct);

        /// <summary>
        /// Starts the enable dot 1 x root job.
        /// </summary>
        /// <param name="serverId">A server id.</param>
        /// <param name="enableDot1XRequestDto">Parameters that define how to enable DOT1X.</param>
        /// <param name="ct">A cancellation token.</param>
        Task StartEnableDot1XRootJobAsync(ServerIdDto serverId, EnableDot1XRequestDto enableDot1XRequestDto, CancellationToken ct);

        /// <summary>
        /// Starts the disable dot 1 x root job.
        /// </summary>
        /// <param name="serverId">A server id.</param>
        /// <param name="devices">The ids of device, represented in an integer value.</param>
        /// <param name="ct">A cancellation token.</param>
        Task StartDisableDot1XRootJobAsync(ServerIdDto serverId, IList<int> devices, CancellationToken ct);
    }
}
