using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// The components (services and plug-ins) installed on the servers: listing them, installing, updating,
    /// starting, stopping and removing them, and checking the certificate a component file is signed with.
    /// Status changes are announced with <see cref="ComponentStatusUpdatedEventArgs"/>.
    /// </summary>
    [ServiceContract]
    public interface IComponentFacade
    {
        Task<IReadOnlyList<ComponentGetResponseDto>> GetAllComponentsAsync(IReadOnlyList<ServerIdDto> serverIds, CancellationToken ct);

        /// <summary>
        /// The plug-ins of the servers.
        /// </summary>
        Task<IReadOnlyList<ComponentGetResponseDto>> GetComponentsAsync(IList<ServerIdDto> serverIds, CancellationToken ct);

        /// <summary>
        /// The components asked for; one the server doesn't have is left out.
        /// </summary>
        Task<IReadOnlyList<ComponentGetResponseDto>> GetComponentsAsync(IList<ComponentIdDto> componentIds, CancellationToken ct);

        /// <summary>
        /// Null when the server has no such component.
        /// </summary>
        Task<ComponentGetResponseDto> GetComponentAsync(ComponentIdDto componentId, CancellationToken ct);

        /// <summary>
        /// Null when the server has no such component or can't be asked.
        /// </summary>
        Task<ComponentGetResponseDto> TryGetComponentAsync(ComponentIdDto componentId, CancellationToken ct = default);

        /// <summary>
        /// Installs the component file uploaded by the client task named in <paramref name="install"/>.
        /// </summary>
        Task<ComponentInstallResponseDto> InstallAsync(ComponentInstallDto install, CancellationToken ct = default);

        Task<ComponentUpdateResponseDto> UpdateAsync(ComponentUpdateDto update, CancellationToken ct = default);

        /// <summary>
        /// One response per server, naming the components removed there.
        /// </summary>
        Task<IReadOnlyList<ComponentStatusChangeResponseDto>> UninstallAsync(IList<ComponentIdDto> componentIds, CancellationToken ct = default);

        Task<IReadOnlyList<ComponentStatusChangeResponseDto>> StartAsync(IList<ComponentIdDto> componentIds, CancellationToken ct = default);

        Task<IReadOnlyList<ComponentStatusChangeResponseDto>> StopAsync(IList<ComponentIdDto> componentIds, CancellationToken ct = default);

        /// <summary>
        /// Whether the server trusts the certificates a component file is signed with (or ignores signatures).
        /// </summary>
        Task<CertificateValidityResponseDto> GetCertificateValidityAsync(ComponentCertificateDto certificate, CancellationToken ct);
    }
}
