/*
 * Carries only a web page id and a new uri, serialized as webPageId and uri.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.WebPages.Dto.UpdateWebPageRequest;
public class UpdateWebPageUriRequestData
{
    [JsonPropertyName("webPageId")] public required WebPageIdDto WebPageId { get; set; }

    [JsonPropertyName("uri")] public required string Uri { get; set; }
}
