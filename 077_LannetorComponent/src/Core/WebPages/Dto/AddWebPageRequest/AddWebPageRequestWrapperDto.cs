/*
 * Wraps AddWebPageRequestData under the JSON key addWebPageRequest as the outer object.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.WebPages.Dto.AddWebPageRequest;
public class AddWebPageRequestWrapperDto
{
    [JsonPropertyName("addWebPageRequest")] public required AddWebPageRequestData AddWebPageRequest { get; set; }
}
