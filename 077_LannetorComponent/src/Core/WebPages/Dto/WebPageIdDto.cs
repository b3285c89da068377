/*
 * Web page identifier, serialized as a JSON object with one id field.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.WebPages.Dto;
public class WebPageIdDto
{
    [JsonPropertyName("id")]public required string Id { get; set; }
}
