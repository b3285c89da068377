namespace WindowsClientApi.VideoSourceHandling.ExternalData.Management
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The external data sources the servers know.
    /// </summary>
    [ServiceContract]
    public interface IExternalDataManagementFacade
    {
        /// <summary>Every external data source of one server.</summary>
        Task<IReadOnlyList<GetExternalDataSourceResponseDto>> GetAllExternalDataSourcesAsync(WindowsClientApi.Common.ServerManagement.ServerIdDto serverId, CancellationToken ct);

        Task<IReadOnlyList<GetExternalDataSourceResponseDto>> GetExternalDataSourcesAsync(IReadOnlyList<GetExternalDataSourceRequestDto> requests, CancellationToken ct);

        /// <summary>
        /// False when the server did not add the source.
        /// </summary>
        Task<bool> AddExternalDataSourceAsync(AddExternalDataSourceRequestDto request, CancellationToken ct);

        /// <summary>
        /// False when the server did not change the source.
        /// </summary>
        Task<bool> EditExternalDataSourceAsync(EditExternalDataSourceRequestDto request, CancellationToken ct);

        Task RemoveExternalDataSourcesAsync(IReadOnlyList<RemoveExternalDataSourceRequestDto> requests, CancellationToken ct);
    }
}
