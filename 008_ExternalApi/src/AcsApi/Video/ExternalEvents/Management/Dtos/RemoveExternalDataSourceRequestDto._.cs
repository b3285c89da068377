/*
 * Immutable request that names, through its id wrapper, the external data source that
 * RemoveExternalDataSourceAsync acts on.
 */
using Telvonex.Core;

namespace ExternalApi.AcsApi.Video.ExternalEvents.Management.Dtos {
    public class RemoveExternalDataSourceRequestDto {
        public RemoveExternalDataSourceRequestDto(ExternalDataSourceIdDto sourceId) {
            SourceId = sourceId;
        }

        public ExternalDataSourceIdDto SourceId { get; }

        /// <summary>
        /// Returns a new request; sourceId's Or receives the current SourceId as its fallback.
        /// </summary>
        public RemoveExternalDataSourceRequestDto With(With<ExternalDataSourceIdDto> sourceId = default) =>
            new RemoveExternalDataSourceRequestDto(sourceId.Or(SourceId));
    }
}
