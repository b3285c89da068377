/*
 * Service contract that takes one ExternalEventDto per call as an awaitable operation that can be
 * cancelled through the token.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Video.ExternalEvents {
    [ServiceContract]
    public interface IExternalEventFacade {
        Task AddExternalEventAsync(ExternalEventDto externalEventDto, CancellationToken ct);
    }
}
