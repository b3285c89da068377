/*
 * Server entry used as the Bonjour WebSocket payload, serialized with the JSON names id, hostname
 * and ipAddress.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.BFF.Aam.Settings.Models;

public class AamServerModel
{
    [JsonPropertyName("id")]
    public required string Id { get; set; }
    
    [JsonPropertyName("hostname")]
    public required string HostName { get; set; }
    
    [JsonPropertyName("ipAddress")]
    public required string IpAddress { get; set; }
}
