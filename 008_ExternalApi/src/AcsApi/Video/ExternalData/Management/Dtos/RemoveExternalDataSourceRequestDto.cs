/*
 * Request to remove one external data source, identified only by its id; With returns a copy and
 * ToString names the id.
 */
using Telvonex.Core.Text;

using static Telvonex.Core.NULL;

namespace ExternalApi.AcsApi.Video.ExternalData.Management.Dtos
{
    public class RemoveExternalDataSourceRequestDto
    {
        public RemoveExternalDataSourceRequestDto(ExternalDataSourceIdDto sourceId)
        {
            SourceId = sourceId;
        }

        public ExternalDataSourceIdDto SourceId { get; }

        public RemoveExternalDataSourceRequestDto With(
            Telvonex.Core.With<ExternalDataSourceIdDto> sourceId = And._) =>
                new RemoveExternalDataSourceRequestDto(sourceId: sourceId.Or(SourceId));

        /// <summary>
        /// The id prints through its own ToString, which is the bare id text, so an id "abc" gives
        /// "SourceId: abc".
        /// </summary>
        public override string ToString() => Txt.I($@"{nameof(SourceId)}: {SourceId}");
    }
}
