namespace WindowsClientApi.Video.ExternalData
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Common;

    /// <summary>
    /// Searches the external events (events sent to the servers by other systems).
    /// </summary>
    [ServiceContract]
    public interface IExternalEventFacade
    {
        Task<IReadOnlyList<ExternalEventCountResultDto>> GetExternalEventsCountAsync(IReadOnlyList<ExternalEventSearchCriteriaDto> searchCriteria, CancellationToken ct);

        Task SearchExternalEventsAsync(IReadOnlyList<ExternalEventSearchCriteriaDto> searchCriteria, IRemoteResults<ExternalEventSearchResultDto> partialResult, CancellationToken ct);
    }
}
