/*
 * Response from AddExternalDataSourceAsync that wraps the new source's identifier; unlike the
 * other DTOs here, SourceId has a public setter.
 */
using ExternalApi.AcsApi.Video.ExternalEvents.Management.Dtos;

namespace ExternalApi.AcsApi.Video.ExternalEvents.Management.Dtos {
    public class AddExternalDataSourceResponseDto {
        public AddExternalDataSourceResponseDto(ExternalDataSourceIdDto externalDataSourceId) {
            SourceId = externalDataSourceId;
        }

        public ExternalDataSourceIdDto SourceId { get; set; }
    }
}
