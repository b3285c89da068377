/*
 * Wraps the URI-only update under updateWebPageRequest, the same key the full update wrapper uses.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.WebPages.Dto.UpdateWebPageRequest;
public class UpdateWebPageUriRequestWrapperDto
{
    [JsonPropertyName("updateWebPageRequest")] public required UpdateWebPageUriRequestData UpdateWebPageRequest { get; set; }
}
