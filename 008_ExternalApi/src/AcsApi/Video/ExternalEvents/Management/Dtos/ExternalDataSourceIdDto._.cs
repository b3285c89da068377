/*
 * Typed wrapper for an external data source's string id, used by add responses, remove requests
 * and listings.
 */
using Telvonex.Core;

namespace ExternalApi.AcsApi.Video.ExternalEvents.Management.Dtos {
    public class ExternalDataSourceIdDto {
        public ExternalDataSourceIdDto(string id) {
            Id = id;
        }

        public string Id { get; }

        public ExternalDataSourceIdDto With(With<string> id = default) =>
            new ExternalDataSourceIdDto(id.Or(Id));
    }
}
