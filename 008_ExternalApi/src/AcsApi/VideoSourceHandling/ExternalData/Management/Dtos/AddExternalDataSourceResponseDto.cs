/*
 * Returns the id assigned to a newly added external data source; unlike most of these DTOs,
 * SourceId has a public setter.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.Management.Dtos
{
    public class AddExternalDataSourceResponseDto
    {
        public AddExternalDataSourceResponseDto(ExternalDataSourceIdDto externalDataSourceId)
        {
            SourceId = externalDataSourceId;
        }

        public ExternalDataSourceIdDto SourceId { get; set; }
    }
}
