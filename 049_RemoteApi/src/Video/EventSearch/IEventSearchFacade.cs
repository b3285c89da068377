namespace WindowsClientApi.Video.EventSearch
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Common;

    /// <summary>
    /// Searches the transaction events (point of sale ...) the servers received.
    /// </summary>
    [ServiceContract]
    public interface IEventSearchFacade
    {
        Task SearchAsync(IEnumerable<EventSearchCriteriaDto> searchCriteria, IRemoteResults<EventSearchPartialResultDto> partialResult, CancellationToken ct);
    }
}
