/*
 * Holds the response to adding an external data source, which carries the new source's id, and the
 * id type itself. The id type is immutable, gains copies through With and prints as the bare id
 * text.
 */
using Telvonex.Core.Text;

using static Telvonex.Core.NULL;

namespace ExternalApi.AcsApi.Video.ExternalData.Management.Dtos
{
    public class AddExternalDataSourceResponseDto
    {
        public AddExternalDataSourceResponseDto(ExternalDataSourceIdDto externalDataSourceId)
        {
            SourceId = externalDataSourceId;
        }

        /// <summary>
        /// Unlike the other DTOs here, this property has a public setter, so the id can be replaced
        /// after construction.
        /// </summary>
        public ExternalDataSourceIdDto SourceId { get; set; }
    }

    public class ExternalDataSourceIdDto
    {
        public ExternalDataSourceIdDto(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public ExternalDataSourceIdDto With(
            Telvonex.Core.With<string> id = And._) =>
                new ExternalDataSourceIdDto(id: id.Or(Id));

        public override string ToString() => Txt.I($@"{Id}");
    }
}
