/*
 * Service contract for fetching event log entries for a range and a time string, returning a batch
 * and a last-result flag, with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.Common.LogHandling.Dtos;
using ExternalApi.AcsApi.Common.Range.Dtos;
using System.ServiceModel;

namespace ExternalApi.AcsApi.Common.LogHandling
{
    [ServiceContract]
    public interface IEventLogFacade
    {
        Task<GetEventsResponseDto> GetEventLogListAsync(
            RangeDto range,
            string time,
            CancellationToken ct);
    }
}
