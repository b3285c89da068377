/*
 * Names a duplex device by an id that validation requires to be non-empty.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.AudioSessions.Dto;

public class DuplexDeviceDto
{
    [JsonPropertyName("id")]
    [MinLength(1)]
    public required string Id { get; set; }
}
