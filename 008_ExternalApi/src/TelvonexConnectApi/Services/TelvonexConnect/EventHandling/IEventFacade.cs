using ExternalApi.TelvonexConnectApi.Services.TelvonexConnect.EventHandling.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.TelvonexConnectApi.Services.TelvonexConnect.EventHandling
{
    /// <summary>
    /// Long-poll endpoint. An expired timeout yields an empty list rather than an exception. Keep
    /// millisecondsTimeout at or below 1,000,000 ms.
    /// </summary>
    [ServiceContract]
    public interface IEventFacade
    {
        /// <summary>
        /// Get all events since last get. Will wait for <paramref name="millisecondsTimeout"/>
        /// for events in case no event exists when first called. Will return empty list and not throw, in case
        /// timeout is expired. Timeout passed may not exceed 1000 seconds, to make sure we don't run into default proxy timeouts.
        /// </summary>
        /// <param name="millisecondsTimeout">The timeout in milliseconds before call will return in case no event exists</param>
        /// <param name="ct">CancellationToken</param>
        /// <returns>Returns all existing events sent to Telvonex Connect since last call</returns>
        Task<IReadOnlyList<EventDataDto>> GetEventsAsync(int millisecondsTimeout, CancellationToken ct);
    }
}
