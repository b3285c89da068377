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
        Task<IReadOnlyList<GetExternalDataSourceResponseDto>> GetExternalDataSourcesAsync(IReadOnlyList<GetExternalDataSourceRequestDto> requests, CancellationToken ct);
    }
}
