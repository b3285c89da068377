/*
 * Request naming the external data source to remove by its id, with With for modified copies and a
 * one-field text summary.
 */
using Telvonex.Core;
using Telvonex.Core.Text;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.Management.Dtos
{
    public class RemoveExternalDataSourceRequestDto
    {
        public RemoveExternalDataSourceRequestDto(
            ExternalDataSourceIdDto sourceId)
        {
            SourceId = sourceId;
        }

        public ExternalDataSourceIdDto SourceId { get; }

        public RemoveExternalDataSourceRequestDto With(
            With<ExternalDataSourceIdDto> sourceId = default)
        {
            return new RemoveExternalDataSourceRequestDto(
                sourceId.Or(SourceId));
        }

        /// <summary>
        /// The id's text comes from ExternalDataSourceIdDto.ToString, which formats the bare id, so
        /// id 42 appears as SourceId: 42.
        /// </summary>
        public override string ToString()
        {
            return Txt.I($"{nameof(SourceId)}: {SourceId}");
        }
    }
}
