namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Common;

    /// <summary>
    /// Searches the external data (entries sent to the servers by other systems) and fetches the images they name.
    /// </summary>
    [ServiceContract]
    public interface IExternalDataFacade
    {
        Task SearchExternalDataAsync(IReadOnlyList<ExternalDataSearchCriteriaDto> searchCriteria, IRemoteResults<ExternalDataSearchResultDto> partialResult, CancellationToken ct);

        Task<IReadOnlyList<ExternalDataCountResultDto>> GetExternalDataCountAsync(IReadOnlyList<ExternalDataSearchCriteriaDto> searchCriteria, CancellationToken ct);

        Task<IReadOnlyList<ExternalDataColumnsResultDto>> GetExternalDataColumnsAsync(IReadOnlyList<ExternalDataSearchCriteriaDto> searchCriteria, CancellationToken ct);

        Task FetchImagesAsync(IReadOnlyList<ImageFetchRequestDto> imageFetchRequests, IRemoteResults<ImageFetchResponseDto> partialResult, CancellationToken ct);

        Task<IReadOnlyList<ImageFetchResponseDto>> FetchImagesForReportsAsync(IReadOnlyList<ImageFetchRequestDto> imageFetchRequests, CancellationToken ct);
    }
}
