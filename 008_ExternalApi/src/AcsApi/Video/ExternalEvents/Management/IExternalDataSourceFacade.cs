/*
 * Service contract for managing external data sources. A caller adds a source from a key, name and
 * plugin id and gets back its new id, removes a source by that id, or lists sources one range at a
 * time. Each call is asynchronous and takes a cancellation token.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.Common.Range.Dtos;
using ExternalApi.AcsApi.Video.ExternalEvents.Management.Dtos;

namespace ExternalApi.AcsApi.Video.ExternalEvents.Management {
    [ServiceContract]
    public interface IExternalDataSourceFacade {
        Task<AddExternalDataSourceResponseDto> AddExternalDataSourceAsync(
            AddExternalDataSourceRequestDto addExternalDataSourceRequest,
            CancellationToken ct);

        Task RemoveExternalDataSourceAsync(
            RemoveExternalDataSourceRequestDto removeExternalDataSourceRequest,
            CancellationToken ct);

        Task<GetExternalDataSourceResponseDto> GetExternalDataSourceListAsync(
            RangeDto range,
            CancellationToken ct);
    }
}
