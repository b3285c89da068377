/*
 * Wraps full update data under the JSON key updateWebPageRequest, which the URI-only wrapper also
 * uses.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.WebPages.Dto.UpdateWebPageRequest;
public class UpdateWebPageRequestWrapperDto
{
    [JsonPropertyName("updateWebPageRequest")] public required UpdateWebPageRequestData UpdateWebPageRequest { get; set; }
}
