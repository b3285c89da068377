/*
 * Wraps the string id of an external data source, with With producing a copy and ToString
 * formatting the bare id.
 */
using Telvonex.Core;
using Telvonex.Core.Text;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.Management.Dtos
{
    public class ExternalDataSourceIdDto
    {
        public ExternalDataSourceIdDto(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public ExternalDataSourceIdDto With(
            With<string> id = default)
        {
            return new ExternalDataSourceIdDto(
                id.Or(Id));
        }

        /// <summary>
        /// Other request summaries embed this text, so an id of 42 appears there as just 42.
        /// </summary>
        public override string ToString()
        {
            return Txt.I($"{Id}");
        }
    }
}
